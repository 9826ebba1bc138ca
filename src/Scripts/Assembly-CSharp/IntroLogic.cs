using UnityEngine;
using TalneRex.UI;
using InControl;
using TalneRex.Manager;
using UnityEngine.UI;

public class IntroLogic : UIWindow
{
    public Button acceptButton;
    public override void Awake()
    {
        
    }

    public void EULAScrollChange(Vector2 inScrollValue)
    {
        
    }

    public void Continue()
    {
        
    }

    public void Cancel()
    {
      
    }
}
