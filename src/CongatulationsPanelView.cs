/*
 * A panel that announces an entire difficulty cleared. SetupCongratulations fills in the text and
 * shows the panel, and the close button hides it again.
 */
using UnityEngine;
using UnityEngine.UI;

public class CongatulationsPanelView : MonoBehaviour
{
    public Text CongratulationsText;
    public Button CloseButton;

    private void Awake()
    {
        CloseButton.onClick.AddListener(() =>
        {
            gameObject.SetActive(false);
        });
    }

    public void SetupCongratulations(Difficulty difficulty)
    {
        CongratulationsText.text = $"Congratulations!\n\nYour team has completed every challenge on <b>{difficulty}</b>.";
        gameObject.SetActive(true);
    }
}
