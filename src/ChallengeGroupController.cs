/*
 * Fills one challenge group's UI list: Setup hides any rows already under ChallengeGroup, sets the
 * group name, then clones the ChallengeName template once per challenge and labels each clone's
 * first child with the friendly name indented by three spaces.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChallengeGroupController : MonoBehaviour
{
    public Text ChallengeGroupName;
    public Transform ChallengeGroup;
    public Transform ChallengeName;

    public void Setup(ChallengeGroup challengeGroup)
    {
        for (var i = 0; i < ChallengeGroup.childCount; i++)
            ChallengeGroup.GetChild(i).gameObject.SetActive(false);

        ChallengeGroupName.text = challengeGroup.Name;
        foreach (var challenge in challengeGroup.Challenges)
        {
            var name = Instantiate(ChallengeName, ChallengeGroup);
            name.gameObject.SetActive(true);
            name.GetChild(0).GetComponent<Text>().text = string.Format("   {0}", challenge.FriendlyName);
        }
    }
}
