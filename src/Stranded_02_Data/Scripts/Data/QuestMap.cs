using System.Collections.Generic;
using DG.Tweening;
using DarkTonic.MasterAudio;
using UnityEngine;
using TalneRex.Objects;
using TalneRex.Data;
using PoolNames;
using Quests.Objects;
using Random = UnityEngine.Random;

/// <summary>
/// The QuestMap starts a quest after picking up. 
/// </summary>
public partial class QuestMap : MonoBehaviour, IInteractable
{
    public InteractType InteractType
    {
        get { return InteractType.Quest; }
    }

    public Sprite InteractIcon
    {
        get { return interactIcon; }
    }

    public string CanInteract
    {
        get
        {
            if (_srQuest == null)
            {
                //there is a chance a spawner spawned a quest that's taken but the record not erased, need to enable it
                _srQuest = GameData.Instance.quests.TryGetQuest(questID);
            }
            if (_srQuest != null)
            {
                if (!_srQuest.active && _srQuest.CheckIfMeetActiveCondition())
                {
                    _srQuest.TriggerActiveCondition();
                }

                if(!_srQuest.active)
                {
                    return null;
                }
            }
            return PoolData.PROMPT_PICKUP;
        }
    }

    public bool IsInteracted
    {
        get { return !gameObject.activeInHierarchy; }
        set { gameObject.SetActive(!value); }
    }

    public bool ShowPrompt
    {
        get { return true; }
    }

    /// <summary>
    /// The data of ItemData we are interacting with
    /// </summary>
    public ItemData Data
    {
        get { return null; }
    }

    /// <summary>
    /// The form transform
    /// </summary>
    public Transform CacheForm
    {
        get { return _cacheForm; }
    }

    /// <summary>
    /// The location to show the interacting UI
    /// </summary>
    public Transform PickupIconLocation
    {
        get { return pickupIconLocation; }
    }

    /// <summary>
    /// What's the prompt icon we want to show to interact this
    /// </summary>
    [Tooltip("What's the prompt icon we want to show to interact this")]
    public Sprite interactIcon;

    /// <summary>
    /// What's the quest ID to give to player
    /// </summary>
    [Tooltip("What's the quest ID to give to player")]
    public string questID;

    public Transform pickupIconLocation;
    public MasterAudioSound locationLoopSound;
    public MasterAudioSound locationRevealSound;

    public SRQuest _srQuest;
    public PlaySoundResult _locationLoopSoundResult;

    public bool _ensureFinishLinks;
    public List<PairBool> _unfinishLinks;
    public Transform _cacheForm;

    public void Awake()
    {
        _cacheForm = transform.GetChild(0);
    }
    
    public void OnEnable()
    {
        GetComponent<QuestPathfindingLocation>().locationActive = true;
    }

    public void OnDisable()
    {
        GetComponent<QuestPathfindingLocation>().locationActive = false;
    }

    /// <summary>
    /// This will activate the quest to start!  It'll also clean important things up with a script (what happens after quest is finished or turned in).
    /// </summary>
    public bool StartInteract(Player inActivator)
    {
        if (_srQuest == null)
        {
            //there is a chance a spawner spawned a quest that's taken but the record not erased, need to enable it
            _srQuest = GameData.Instance.quests.TryGetQuest(questID);
        }

        if (_srQuest == null)
        {
            Debug.LogError($"_srQuest is Null| id={questID}");
            return true;
        }

        _srQuest.Complete();

        if (locationRevealSound != null)
        {
            PlayMusic(locationRevealSound);
        }

        if (locationLoopSound != null)
        {
            if (locationLoopSound.IsValid)
            {
                _locationLoopSoundResult = MasterAudio.PlaySound3DFollowTransform(locationLoopSound.SoundType,     //
                    transform, //
                    1.0f, //
                    null, //
                    0.0f, //
                    locationLoopSound.VariationName);

                if (!_locationLoopSoundResult.HasSound)
                {
                    Debug.Log($"Failed to play {locationLoopSound.VariationName}");
                }
            }
        }

        //always delete after picked up
        return true;
    }
    
    /// <summary>
    /// Activator triggered this quest stone right when the quest stone spawns an active quest to player.
    /// </summary>
    public bool InteractCallback(Player inActivator)
    {
        if (_srQuest == null)
        {
            Debug.LogError($"_srQuest is null, {questID}, {transform.position}");
        }
        else
        {
            if (_srQuest.state == QuestComplete.Completed)
            {
                Debug.Log($"Quest {questID} for item {gameObject.name} is already completed, moving on.");
                return false;
            }
            else
            {
                Quest quest = GameData.Instance.quests.GetQuestParentComponent(_srQuest);
                quest.ChangeState(_srQuest.state);
                
                if (quest.state == QuestComplete.Completed)
                {
                    if (MasterAudio.SoundGroupExists(PoolData.DISCOVER_LOCATION_STING_VARIATION))
                    {
                        MasterAudio.PlaySoundAndForget(PoolData.DISCOVER_LOCATION_STING_VARIATION);
                    }

                    if (MasterAudio.SoundGroupExists(PoolData.DISCOVER_LOCATION_MUSIC_STING_VARIATION))
                    {
                        AudioManager.PlayMusic(PoolData.DISCOVER_LOCATION_MUSIC_STING_VARIATION);//music
                    }
                }
            }
        }
        return false;
    }

    public void StopLoopingSound()
    {
        if (string.IsNullOrEmpty(_locationLoopSoundResult.ActingVariation.VariationName) == false)
        {
            _locationLoopSoundResult.ActingVariation.StopVariation(0.2f);
        }
    }

    public void FinishLink(bool inValue)
    {
        if (_ensureFinishLinks)
        {
            for (int i = _unfinishLinks.Count - 1; i >= 0; i--)
            {
                _unfinishLinks[i].Value = inValue;
            }
        }
        else
        {
            _ensureFinishLinks = true;
            _unfinishLinks.Clear();
            for (int i = 0; i < GameData.Instance.quests.activeObjects.itemCount; i++)
            {
                SRQuest object_quest = GameData.Instance.quests.activeObjects[i];
                if (GameData.Instance.quests.state.GetValue(object_quest) == QuestComplete.NotStarted)
                {
                    forEachQuestObjective(object_quest, get_the_stage);

                    void get_the_stage(string inObjective, string inStage)
                    {
                        if (inObjective == questID)
                        {
                            load_links(int.Parse(inStage));

                            void load_links(int inStageNumber)
                            {
                                if (GameData.Instance.questsDefs.TryGetValue(GameData.Instance.quests.GetQuestParentComponent(object_quest).ID, out QuestDef inQuestDef) == true)
                                {
                                    QuestDefStage getStage = inQuestDef.stages.FindExpectedStage(inStageNumber);
                                    for (int l = getStage.links.Count - 1; l >= 0; l--)
                                    {
                                        _unfinishLinks.Add(getStage.links[l]);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            FinishLink(inValue);
        }
    }
}
