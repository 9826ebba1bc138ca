/*
 * Runs the elk boss's death sequence. Dead turns this component off, kills the boss, marks it dead
 * and plays its death effect. It then spawns the pooled death FX at deadMarker, queues the witch's
 * three lines and the red defeat banner, and plays the boss sound group. Last, it reports the win
 * to a BossFightSingleton found on this object or its children.
 */
using TalneRex.Agent.PropertyAttribute;
using TalneRex.Manager;
using TalneRex.Sound;
using TalneRex.Systems.Condition;
using PoolNames;
using UnityEngine;
using TalneRex;

namespace TalneRex.Agent.PropertyAttribute { }
namespace TalneRex.Systems.Condition { }

public class ElkBoss : Boss
{
    [Header("ElkBoss Class Variables")]
    public PoolManagerObj deadFX;
    public Transform deadMarker;

    // The boss's own death effects, as the other bosses play them.
    public void OnDead()
    {
        PlayEffectController("Dead");
    }

    // The fight of this boss is won.
    public void OnSuccess()
    {
        TalneRex.AI.BossFightSingleton fight = GetComponentInChildren<TalneRex.AI.BossFightSingleton>();
        if (fight != null)
            fight.Defeated();
    }

    public void Dead()
    {
        // Turning the component off first stops its Unity update callbacks, so they do not run
        // during the death sequence.
        enabled = false;
        Kill(false);
        isDead = true;
        OnDead();

        FadeMasterAudioGroup group = SoundManager.Instance.bossSoundGroup;
		StoryManager.Instance.CallActionObject("OnKill");
		deadFX.Spawn(deadMarker.position);
		
		StoryManager.Instance.SayDuration("ArcaneWitch", "Let's see how you handle this.", 1f);
        StoryManager.Instance.Say("ArcaneWitch", "I wonder if you can handle the rest by yourself now.");
		group.Play();
		CutsceneController.TopText("You have defeated <color=red>Elk</color>!");
        
		StoryManager.Instance.SayDuration("ArcaneWitch", "Keep going!!!", 2);
		// This runs last, after the lines and banner are queued; OnSuccess does nothing when no
		// BossFightSingleton is found.
		OnSuccess();
    }
}
