using Xunit;

public class EntryMenuTests : GameTest
{
    [Fact]
    public void TeamLeadLoadsTheLobby()
    {
        Run("click ChooseTeamLead");
        Assert.True(GlobalSettings.IsTeamLead);
        Assert.Equal("Intro_1_Lobby", ActiveScene);
    }
}
