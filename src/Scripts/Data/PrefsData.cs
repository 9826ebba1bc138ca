/*
 * Holds the player's preferences as three tables of float, int and bool pairs keyed by name, plus
 * the option settings, the location system and the replay file name. GetFloat, GetInt and GetBool
 * create an entry with the given default on first lookup and return the stored pair object itself.
 * Callers therefore change a preference through its Value, and any listeners on that pair hear the
 * change. Save copies every entry into new pair objects inside a PrefsSave, and Load clears each
 * table and fills it with the save's own pair objects. After Load or ResetValue, pair objects
 * handed out earlier are no longer in the tables.
 */
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using UnityEngine;
namespace TalneRex.Data
{
    public class PrefsData
    {
        /// <summary>
        /// Each table maps a key to its pair; the Get methods store the pair under the same key
        /// they write into pair.key, and Load uses pair.key as the table key.
        /// </summary>
        public Dictionary<string, PairFloat> _floatPrefs = new Dictionary<string, PairFloat>();
        public Dictionary<string, PairInt> _intPrefs = new Dictionary<string, PairInt>();
        public Dictionary<string, PairBool> _boolPrefs = new Dictionary<string, PairBool>();

        /// <summary>
        /// Set by each read of OptionSettingSave and by Load; ResetValue leaves it as it is.
        /// </summary>
        public OptionSave _optionSetting;
        public TalneRex.Utility.LocationSystem _locationSystem = new TalneRex.Utility.LocationSystem();
        public AudioAndVisual audioAndVisual;
        // The save file that a replay goes back to: the last one saved with its preview.
        public string _replayFileName;

        public TalneRex.Utility.LocationSystem LocationSystem { get { return _locationSystem; } }

        public PrefsData()
        {
            // Field initializers run before this body, so the three tables and the location system
            // already exist when AudioAndVisual receives this object.
            audioAndVisual = new AudioAndVisual(this);
        }

        public void UpdateReferenceForReplay(string inFileName)
        {
            _replayFileName = inFileName;
        }
        public OptionSave OptionSettingSave
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Every read asks OptionManager for a fresh save and caches it, so reading this
                // property has a side effect and the field keeps the last one taken.
                _optionSetting = OptionManager.Get().SaveOption();
                return _optionSetting;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PairFloat GetFloat(string inKey, float inDefaultValue = 0f)
        {
            PairFloat res;
            // The default only applies the first time a key is seen: GetFloat("x", 2) then
            // GetFloat("x", 5) returns the same pair, still holding 2.
            if (!_floatPrefs.TryGetValue(inKey, out res))
            {
                res = new PairFloat();
                res.key = inKey;
                res.value = inDefaultValue;
                _floatPrefs.Add(inKey, res);
            }
            return res;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PairInt GetInt(string inKey, int inDefaultValue = 0)
        {
            // Same pattern as GetFloat: the default counts only on first lookup, and the returned
            // pair is the live one in the table.
            PairInt res;
            if (!_intPrefs.TryGetValue(inKey, out res))
            {
                res = new PairInt();
                res.key = inKey;
                res.value = inDefaultValue;
                _intPrefs.Add(inKey, res);
            }
            return res;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PairBool GetBool(string inKey, bool inDefaultValue = false)
        {
            PairBool res;
            if (!_boolPrefs.TryGetValue(inKey, out res))
            {
                res = new PairBool();
                res.key = inKey;
                res.value = inDefaultValue;
                _boolPrefs.Add(inKey, res);
            }
            return res;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PrefsSave Save(bool inIncludeOptionSetting)
        {            
            PrefsSave res = new PrefsSave();
            int i, count;
            count = _floatPrefs.Count;
            res.floatPrefs = new PairFloat[count];
            i = 0;
            // Copies go into new pair objects, so the save shares nothing with the live tables and
            // carries none of their listeners.
            foreach (var pair in _floatPrefs)
            {
                res.floatPrefs[i] = new PairFloat();
                res.floatPrefs[i].key = pair.Key;
                res.floatPrefs[i].value = pair.Value.Value;
                ++i;
            }
            
            count = _intPrefs.Count;
            res.intPrefs = new PairInt[count];
            i = 0;
            foreach (var pair in _intPrefs)
            {
                res.intPrefs[i] = new PairInt();
                res.intPrefs[i].key = pair.Key;
                res.intPrefs[i].value = pair.Value.Value;
                ++i;
            }
            count = _boolPrefs.Count;
            res.boolPrefs = new PairBool[count];
            i = 0;
            foreach (var pair in _boolPrefs)
            {
                res.boolPrefs[i] = new PairBool();
                res.boolPrefs[i].key = pair.Key;
                res.boolPrefs[i].value = pair.Value.Value;
                ++i;
            }
            // Without the flag, optionSetting stays at its default in the returned save.
            if (inIncludeOptionSetting)
            {
                res.optionSetting = OptionSettingSave;
            }
            return res;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Load(PrefsSave inSave)
        {
            Debug.Assert(inSave != null, "inSave == null");
            // Each table is cleared before it is filled; a key repeated in the save makes
            // Dictionary.Add throw, leaving that table partly filled and the later tables
            // untouched.
            _floatPrefs.Clear();
            foreach (var pair in inSave.floatPrefs)
            {
                // The save's own pair objects become the live entries, not copies of them.
                _floatPrefs.Add(pair.key, pair);
            }
            
            _intPrefs.Clear();
            foreach (var pair in inSave.intPrefs)
            {
                _intPrefs.Add(pair.key, pair);
            }

            _boolPrefs.Clear();
            foreach (var pair in inSave.boolPrefs)
            {
                _boolPrefs.Add(pair.key, pair);
            }

            // Taken from the save whether or not Save included it there.
            _optionSetting = inSave.optionSetting;
            // No path returns false; bad input surfaces as an exception instead.
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ResetValue()
        {
            // Only the tables are emptied; later Get calls recreate entries with their defaults.
            _floatPrefs.Clear();
            _intPrefs.Clear();
            _boolPrefs.Clear();
        }
    }
}
