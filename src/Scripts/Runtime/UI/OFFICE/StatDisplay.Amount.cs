using UnityEngine;

// The amount a stat display shows, with its tooltip, and whether it went up.
public partial class StatDisplay
{
    public TooltipElement _tooltipElement = new TooltipElement();
    public bool _increased;
    public float _statAmount;

    public float StatAmount
    {
        get { return _statAmount; }
        set { _statAmount = value; }
    }

    public void ShowStat()
    {
        // currentStat and increaseIcon are each skipped when unassigned; the display is shown
        // either way.
        if (currentStat != null)
            currentStat.text = _statAmount.ToString();
        if (increaseIcon != null)
            increaseIcon.gameObject.SetActive(_increased);
        gameObject.SetActive(true);
    }
}
