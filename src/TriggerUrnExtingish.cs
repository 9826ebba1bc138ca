/*
 * Puts out an urn once the player has spent long enough inside while cool enough: Update adds time
 * while the player's average heat is at most maxPlayerHeat and resets it otherwise. The exit check
 * calls Extingish, which hides objects, stops particles and spawns an effect.
 */
using UnityEngine;

public class TriggerUrnExtingish : TriggerOnlyByPlayer
{
    public GameObject[] gameObjectsToTurnOff;
    public ParticleSystem[] particleSystemsToStop;

    public PoolNames.PoolManagerObj extingishEffect;
    [Range(0,100)]
    public float maxPlayerHeat;
    [Tooltip("If the total amount of time the player has spent in this trigger exceeds this time then extingsh on exit.")]
    public float minTimeToHeat;

    public bool _playerInTrigger;
    public float _currentTime;
    public bool _extingished;

    public override void EnterTriggerAction()
    {
        _playerInTrigger = true;
    }

    public override void ExitTriggerAction()
    {
        _playerInTrigger = false;

        if (_extingished)
        { 
            _currentTime = 0;
            return;
        }

        // Time kept from earlier visits counts, since only heat resets it: 3 s and then 2 s with a
        // minTimeToHeat of 4 puts it out on the second exit.
        if (_currentTime >= minTimeToHeat )
            Extingish();
    }

    public void Extingish()
    {
        _extingished = true;
        foreach (var gameobject in gameObjectsToTurnOff)
        {
            gameobject.SetActive(false);
        }

        foreach (var ps in particleSystemsToStop)
        {
            ps.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
        }

        if (extingishEffect != PoolNames.PoolManagerObj.none)
        {
            Level.SpawnObj(extingishEffect, transform.position, Quaternion.identity);
        }
    }

    public override void Update()
    {
        base.Update();

        if (_extingished)
            return;

        if (_playerInTrigger)
        {
            if (Player.Local.TempLocalStats.AverageHeat <= maxPlayerHeat)
                _currentTime += Time.deltaTime;
            else
                _currentTime = 0;
        }
    }
}
