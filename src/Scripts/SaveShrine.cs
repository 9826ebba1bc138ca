/*
 * Runs a save point that the player can activate once a new game starts or a level finishes
 * loading. Interacting optionally plays a cutscene first. It then freezes the player in place with
 * god mode on, points the player's spawn at this shrine and saves the game. Two frames later, a
 * coroutine hands the player state a callback that restores control. At the same time the glow
 * material fades, and when that fade completes it raises the main-title event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TalneRex;
using TalneRex.Manager;
using TalneRex.Objects;
using TalneRex.Utility;
using TMPro;
using UnityEngine;
using TalneRex.Data;
using UnityEngine.Rendering;
using Object = UnityEngine.Object;

public class SaveShrine :  MonoBehaviour, IInteractable
{
    [Tooltip("What's the prompt icon we want to show to interact this")]
    public Sprite interactIcon;
    
    public FadeMaterialFloat glowMatFade;
    [Tooltip("Where the player spawn is, so we can save the type and location")]
    public PlayerSpawn playerSpawn;
    public CutsceneController onSaveCutscene;
    public virtual bool IsInteracted { get; set; }
    public virtual bool ShowPrompt => !IsInteracted && _activated;
    public ItemData Data => null;
    
    public Transform CacheForm => _cacheForm;
    public Transform PickupIconLocation => pickupIconLocation;

    public bool _activated;
    public Player _player;
    public bool _originalGodMode;
    public Transform _cacheForm;
    public Transform pickupIconLocation;
    
    public virtual InteractType InteractType => InteractType.Puzzle;
    public virtual Sprite InteractIcon => interactIcon;
    
    public virtual string CanInteract => "Activate";

    
    
    public void Awake()
    {
        GameManager.Events.GetEvent(EEvents.NewGame).AddListener(ActivateCallback);
        GameManager.Events.GetEvent(EEvents.LevelLoadFinished).AddListener(ActivateCallback);
    }

    public void OnDisable()
    {
        GameManager.Events.GetEvent(EEvents.NewGame).RemoveListener(ActivateCallback);
        GameManager.Events.GetEvent(EEvents.LevelLoadFinished).RemoveListener(ActivateCallback);
    }

    /// <summary>
    /// Sets the flag that ShowPrompt requires, whichever of the two events arrives.
    /// </summary>
    void ActivateCallback(object inData)
    {
        _activated = true;
    }

    public void InternalFinish()
    {
        IsInteracted = false;
        Player.Instance.state.Rigidbody.isKinematic = false;
        // Restores the god mode captured in InteractCallback before it was switched on.
        Player.Instance.isGod = _originalGodMode;
        
        // Since were getting the player's position after going up the sequence, we can't lerp it.
        Player.Instance.transform.position = glowMatFade.transform.position + glowMatFade.transform.up * .5f;
        
        // Clears the reference only if no other interactable has taken it since.
        if( Player.Instance.interactable == this )
            Player.Instance.interactable = null;
    }


    public virtual bool StartInteract(Player inActivator)
    {
        // With a cutscene, saving waits for the cutscene's Play callback. The glow fade below
        // starts at once either way.
        if (onSaveCutscene)
        {
            onSaveCutscene.Play((_) =>
            {
                 InteractCallback(inActivator);
            });
        }
        else
        {
            InteractCallback(inActivator);
        }
        // Fades toward the start value when the fade is not reversed, and toward the end value
        // when it is.
        glowMatFade.FadeTo(!glowMatFade._reverse ? glowMatFade.startValue : glowMatFade.endValue,
            glowMatFade.time, () =>
            {
                UnityEngine.Debug.LogError("Activate Main Title");
                GameManager.Events.GetEvent(EEvents.MainTitle).Call();
            });

        return true;
    }
    
    public virtual bool InteractCallback(Player inActivator)
    {
        _player = inActivator;
        
        Player.Instance.state.StartInteraction();
        Player.Instance.interactable = this;
        Player.Instance.state.Rigidbody.isKinematic = true;
        Player.Instance.state.Rigidbody.velocity = Vector3.zero;
        // Captured before god mode is forced on, so InternalFinish can put back the player's own
        // setting.
        _originalGodMode = Player.Instance.isGod;
        Player.Instance.isGod = true;
        Player.Instance.state.Stamina.staminaDisabled = Player.Instance.state.Stamina.ReachedRollCost;
        
        StartCoroutine(CheckForFinish());
        
        Player.Instance.Spawn = playerSpawn;
        GameMain.inst.Save(false, false);

        return true;
    }

    public IEnumerator CheckForFinish()
    {
        var player = _player;
        // Waits two frames before re-enabling the player state and setting InternalFinish as its
        // callback, which is what ends the interaction.
        yield return null;
        yield return null;
        player.state.enabled = true;
        player.state.StateCallback = InternalFinish;
    }
}
