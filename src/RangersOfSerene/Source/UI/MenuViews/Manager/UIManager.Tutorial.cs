using UnityEngine;

// The movement tutorial panel: its info group and the animated button prompts shown in it.
public partial class UIManager
{
    [System.Serializable]
    public class TutorialUI
    {
        public Behaviour[] movingTutButtons = new Behaviour[0];
        public CanvasGroup moveTutorialInfo;
    }

    public TutorialUI tutorialUI = new TutorialUI();
}
