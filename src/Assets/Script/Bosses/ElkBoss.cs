using TalneRex.Agent.PropertyAttribute;
using TalneRex.Manager;
using TalneRex.Sound;
using TalneRex.Systems.Condition;
using PoolNames;
using UnityEngine;
using TalneRex;

public class ElkBoss : Boss
{
        
    public void Dead()
    {
        Actor.enabled = false;
        Health.Kill();
        isDead = true;
        OnDead();

        FadeMasterAudioGroup group = SoundManager.Instance.bossSoundGroup;
		StoryManager.Instance.CallActionObject("OnKill");
		deadFX.Spawn(deadMarker.position);
		
		StoryManager.Instance.SayDuration("ArcaneWitch", "Let's see how you handle this.", 1f);
        StoryManager.Instance.Say("ArcaneWitch", "I wonder if you can handle the rest by yourself now.");
		group.Play();
		CutSceneController.TopText("You have defeated <color=red>Elk</color>!");
        
		StoryManager.Instance.SayDuration("ArcaneWitch", "Keep going!!!", 2);
		OnSuccess();
    }
}
