using System;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using TalneRex;
using TalneRex.Data;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

/// <summary>
/// This class is handle the new passive system.
/// The passive system suppose to be a base data system for player, AI, and inventory to encapsulate.
/// The logic is quite simple
/// 1. Equipment, consumed, add, remove something will trigger an actions
/// 2. The actions will group passive effects toggle on the CharacterBase(named as character)
/// </summary>
public class PassiveSystem
{
    // delegation
    public delegate void OnPassivePostUpdate( PassiveSystem inPassiveSystem );
    public event OnPassivePostUpdate onPostUpdate;

    // All the passive
    public List<Passive>                _passives = new List<Passive>();

    // The character the passives toggle on
    public Character                    _character;

    // VIEW states
    // HEALTH ----------------------------
    public float                        healthDull;
    public float                        healthMax;
    public float                        damageResist;

    // TEMP ------------------------------
    public float                        coldDull;
    public float                        coldMax;
    public float                        coldResist;

    public float                        hungerDull;
    public float                        hungerMax;
    public float                        hungerResist;
    
    public float                        exhaustionDull;
    public float                        exhaustionMax;
    public float                        exhaustionResist;

    // STAMINA ----------------------------
    public float                        staminaMax;
    public float                        staminaBurnResist;
    public float                        staminaOneTimeAdd;

    public float                        jumpDistanceAdd;

    public float                        jumpStaminaBurnAdd;

    public float                        inWaterColdResist;

    // SPEED ------------------------------
    public float                        movementSpeedScale;
    
    public float                        climbStaminaBurnAdd;

    public float rollstaminaBurnAdd;
    
    // pYSHICS ----------------------------
    public float                        fallInAirControl;
    public float                        fallLandDamageResist;

    // OTHER -----------------------------
    public float                        intoxication;

    public float                        sailClothWindResist;

    public float                        bagSlots;


    // notes
    // sailclothway = percentage reduction of wind force
    // bagslots = number of slots add Equipment Slots by Type +1
    // damage resist = percentage reduction of damage 
    // inwatercold resist = percentage reduction of water cooling
    // movementspeed scale = player normal movement speed


    // Functions
    /// <summary>
    /// Destroy the PassiveSystem
    /// </summary>
    public void Destroy()
    {
        // Every entry's type is called once more before the list is emptied.
        for( var i = 0; i < _passives.Count; i++ )
        {
            _passives[ i ].passiveType.Call();
        }

        _passives.Clear();
    }

    public void Reset()
    {
        // Same as Destroy; the list is left empty and can be refilled.
        Destroy();
    }

    /// <summary>
    /// Nothing is deleted: a removal is appended as its own Remove entry, so the list grows with
    /// every equip and unequip. Each entry gets its own SRPassive built from the record.
    /// </summary>
    public void AddPassives(SRItemWithPassive inPassives, PassiveActive inActive ) 
    {
        foreach( var srPassive in inPassives.passives )
        {
            var pPassive = new SRPassive();
            pPassive.type   = Passive.DBTypeToPassiveType( srPassive.id );
            pPassive.id = srPassive.id;
            pPassive.value = srPassive.value;
            pPassive.amount = srPassive.amount;
            pPassive.maxAmount = srPassive.maxAmount;
            pPassive.activeType = srPassive.activeType;
            pPassive.isTemporary = srPassive.isTemporary;
            pPassive.duration = srPassive.duration;
            pPassive.refreshesDuration = srPassive.refreshesDuration;
            
            var    type    = pPassive.type;
            // Any value other than PassiveActive.Add becomes a Remove.
            var    action  = inActive== PassiveActive.Add ? PassiveFunction.Add : PassiveFunction.Remove;

            _passives.Add(new Passive( type, action, pPassive));

        }
    }

    // Each Passive is affecting the
    // Wearable (outfit, weapon),
    // Consumed Item
    // Skills (skill point assignable)
    // One time traits (such as gathering and merchants' deal)
    // Environments (depth based, sea vs air)
    public void AddPassive(SRPassive inPassive)
    {
        // The given SRPassive is stored as it is, not copied, so later edits to it show through.
        _passives.Add( new Passive( inPassive.type, PassiveFunction.Add, inPassive ) );
    }

    public void RemovePassives( SRItemWithPassive inPassives, PassiveActive inActive )
    {
        // Removal re-adds the same records with the flag flipped: Add becomes Remove and anything
        // else becomes Add.
        AddPassives( inPassives, inActive == PassiveActive.Add ? PassiveActive.Remove : PassiveActive.Add );
    }

    public void RemovePassive( SRPassive inPassive )
    {
        _passives.Add( new Passive( inPassive.type, PassiveFunction.Remove, inPassive ) );
    }
    /// <summary>
    /// The latest added passive of the given type, or an empty one.
    /// </summary>
    public Passive GetPassive( int inType )
    {
        // Scans from the end so the latest Add wins. Remove entries never match, so a later Remove
        // does not hide an earlier Add.
        for( var i = _passives.Count - 1; i >= 0; i-- )
        {
            if( (int)_passives[ i ].passiveType.type == inType && _passives[ i ].function == PassiveFunction.Add ) return _passives[ i ];
        }
        // With no match a new Passive with null data is returned, never null. It is not stored in
        // the list.
        return new Passive( (PassiveType)inType, PassiveFunction.Add, null );
    }

    /// <summary>
    /// Updates the added temporary passives of the given type with a new value.
    /// </summary>
    public void UpdateTempValue(PassiveType inPassiveType, float inValue)
    {
        // Only Add entries of this type that are temporary take the new value. Remove entries and
        // permanent ones keep theirs.
        for( var i = 0; i < _passives.Count; i++ )
        {
            var passive = _passives[ i ];
            
            // Update temporary only
            if (passive.passiveType.type != inPassiveType || passive.function != PassiveFunction.Add || passive.passiveType.IsTemporary == false ) continue;
            passive.passiveType.Update( inValue );
        }
    }

    /// <summary>
    /// This will update VIEW-end state information only.
    /// After this, the script will call GD.OnPassivePostUpdate to trigger the other script
    /// which need this information like the HUD or other system.
    /// If you don't have intentions to use passive system data directly for some computation,
    /// Please don't keep updating passive system.
    /// It also include the special case for temporary passives whose health is decreasing over time.
    /// </summary>
    public int Update()
    {
        // Debug
        var i = 0;

        // Convenient Variables
        for( i = 0; i < _passives.Count; i++ )
        {
            // Every entry, Remove ones included, is applied in list order each Update. For the
            // same linked skill, the later entry's flags overwrite an earlier one's.
            var passive = _passives[ i ];
            passive.passiveType.Call();

            foreach (SRPassive.ActiveItem activeItem in passive.passiveType.LinkedSkill)
            {

                switch (activeItem)
                {
                    case SRPassive.ActiveItem.FreeClimb:
                        // Only the Remove path tells the GUI to stop reserving stamina for the
                        // action.
                        if (passive.function == PassiveFunction.Add)
                        {
                            Player.Instance.wallRunner.IsFree = true;                            
                        }
                        else
                        {
                            Player.Instance.wallRunner.IsFree=false;
                            gGUIEvent.OnReserveStamina?.Invoke("Climb", false);
                        }
                        break;
                    
                    case SRPassive.ActiveItem.FreeRoll:
                        if (passive.function == PassiveFunction.Add)
                        {
                            Player.Instance.fpMotor.RollIsFree = true;
                        }
                        else
                        {
                            Player.Instance.fpMotor.RollIsFree = false;
                            gGUIEvent.OnReserveStamina?.Invoke("Roll",false);
                        }
                        break;
                    case SRPassive.ActiveItem.FreeLedgeHang:

                        if (passive.function == PassiveFunction.Add)
                        {
                            // Add also clears _correctHangFoot. Remove only sets _hasFallenOff
                            // back to true.
                            Player.Instance.wallLedger._correctHangFoot = false;

                            Player.Instance.wallLedger._hasFallenOff = false;
                        }
                        else
                        {
                            Player.Instance.wallLedger._hasFallenOff = true;
                        }
                        break;

                    case SRPassive.ActiveItem.FreeDodge:
                        break;

                    case SRPassive.ActiveItem.FreeJump:
                        
                        if (passive.function == PassiveFunction.Add)
                        {
                            Player.Instance.motor.movement.isJumpFree = true;
                        }
                        else
                        {                            
                            Player.Instance.motor.movement.isJumpFree = false;
                            gGUIEvent.OnReserveStamina?.Invoke("Jump", false);
                        }
                        break;

                    case SRPassive.ActiveItem.FreePunchParry:
                        if (passive.function == PassiveFunction.Add)
                        {
                            Player.Instance.inventory.equipped.OnPostGetHit(Player.Instance);
                        }
                        else
                        {
                             Player.Instance.inventory.equipped.OnPostGetHit(Player.Instance);
                        }
                        break;

                    case SRPassive.ActiveItem.FreeStone:
                        if (passive.function == PassiveFunction.Add)
                        {
                            // Applies only while one of the two listed items is equipped: growth
                            // state 0 on Add, 2 on Remove.
                            if (Player.Instance.inventory.equipped.GetItemData().StaticID == "900003" || Player.Instance.inventory.equipped.GetItemData().StaticID == "900004")
                            {
                                Player.Instance.inventory.equipped.resourceGrowthState = 0;
                            }
                        }
                        else
                        {
                            if (Player.Instance.inventory.equipped.GetItemData().StaticID == "900003" || Player.Instance.inventory.equipped.GetItemData().StaticID == "900004")
                            {
                                Player.Instance.inventory.equipped.resourceGrowthState = 2;
                            }
                        }
                            break;

                    case SRPassive.ActiveItem.FreeHooked:

                        if (passive.function == PassiveFunction.Add)
                        {
                             Player.Instance.inventory.CalculateMaxSlots();
                        }
                        else
                        {
                             Player.Instance.inventory.CalculateMaxSlots();
                        }
                        break;
                }
            }
        }

        // Listeners run after every entry has applied its flags. The returned i then equals
        // _passives.Count.
        onPostUpdate?.Invoke(this);

        // Debug
        return i;
    }
}
