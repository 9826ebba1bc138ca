using System;
using System.Collections;
using System.Collections.Generic;
using TalneRex.Manager;
using UnityEngine;

/// <summary>
/// Singleton manager that builds rapid-tap quick-time inputs from per-event settings and shows or
/// hides the tutorial objects it holds.
/// </summary>
public class QuickTimeEventManager : AbstractGameManager
{
    [Serializable]
    public class QTEventContainer
    {
        /// <summary>
        /// When true, slowTimeToScale is passed to each new rapid-tap input; when false, the input
        /// gets a scale of 1.
        /// </summary>
        public bool slowTimeOnFirst = false;
        public float slowTimeToScale = 0.5f;
        public float regainTimeIncrement = 4.0f;

        public Transform transform;
    }

    public List<GameObject> tutorialObjects;

    public QTEventContainer rapidTap = new QTEventContainer();
    public QTEventContainer buttonSequence = new QTEventContainer();

    public RapidTapInput _rapidTap;
    public bool _firstRapidTapHappened = false;

    public BalanceBarInput _balanceBar = new BalanceBarInput();
    public ButtonSequenceInput _buttonSequence;

    /// <summary>
    /// Assigned only in Init, so Instance returns null until Init has run.
    /// </summary>
    public static QuickTimeEventManager _instance;
    public static QuickTimeEventManager Instance
    {
        get
        {
            return _instance;
        }
    }

    public bool _tutorialAssist;
    public bool TutorialAssist
    {
        get
        {
            return _tutorialAssist;
        }
        // Toggles every non-null tutorial object, then stores the flag.
        set
        {
            foreach (GameObject go in tutorialObjects)
            {
                if (go != null)
                {
                    go.SetActive(value);
                }
            }

            _tutorialAssist = value;
        }
    }

    /// <summary>
    /// The added object keeps its current active state until TutorialAssist is next set.
    /// </summary>
    public void AddTutorialObject(GameObject obj)
    {
        tutorialObjects.Add(obj);
    }

    public override IEnumerator Init()
    {
        _instance = this;

        yield return null;
    }

    public RapidTapInput CreateRapidTapEvent(float increment, string tapInputNameMain, Action<float> incrementValue, bool timed = false, bool multiButtonTapInput = false, string tapInputNameSecondary = null)
    {
        float regainIncrement = rapidTap.regainTimeIncrement;
        // The regain increment is scaled by the inverse time scale, so at a time scale of 0.5 the
        // default 4.0 becomes 8.0.
        if (Time.timeScale != 1.0f)
        {
            regainIncrement *= (1.0f / Time.timeScale);
        }

        // Each call makes a new GameObject, and _rapidTap keeps only the most recent input.
        RapidTapInput input = new GameObject("RapidTapInput").AddComponent<RapidTapInput>();
        input.CreateRapidTapInput(increment, tapInputNameMain, incrementValue, timed, multiButtonTapInput, tapInputNameSecondary, rapidTap.slowTimeOnFirst ? rapidTap.slowTimeToScale : 1f, regainIncrement);
        _rapidTap = input;

        if (rapidTap.transform != null)
        {
            // The mover is shown only for timed events while tutorial assist is on, and is hidden
            // otherwise.
            if (timed == true && TutorialAssist == true)
            {
                RapidTapMover mover = rapidTap.transform.GetComponentInChildren<RapidTapMover>(true);
                if (mover != null)
                {
                    // Deactivating first means SetActive(true) always re-enables the mover after
                    // it gets the new input.
                    if (mover.gameObject.activeSelf)
                    {
                        mover.gameObject.SetActive(false);
                    }

                    mover.RapidTapInput = input;
                    mover.gameObject.SetActive(true);
                }
            }
            else
            {
                RapidTapMover mover = rapidTap.transform.GetComponentInChildren<RapidTapMover>(true);
                if (mover != null)
                {
                    if (mover.gameObject.activeSelf)
                    {
                        mover.gameObject.SetActive(false);
                    }
                }
            }
        }

        // The start notification gets the raw slow-time settings, whatever scale the input
        // received.
        QuickTimeEvent.OnQuickTimeEventStart(rapidTap.slowTimeOnFirst, rapidTap.slowTimeToScale);

        return input;
    }

    public void CreateButtonSequenceEvent()
    {
    }
}
