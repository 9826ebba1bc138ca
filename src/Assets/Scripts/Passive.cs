/*
 * A passive is built from its type, its add or remove function and an optional static-data record.
 * The record's amount seeds the value. Its amount, max amount, value and duration are truncated to
 * ints and copied into effectData; without a record, effectData holds four zeros. Kind tracks the
 * current value and how many times it has been called.
 */
using System;
using System.Collections.Generic;
using TalneRex.Data;

public enum PassiveActive
{
    Add,
    Remove
}

public enum PassiveFunction
{
    Add,
    Remove
}

// One passive effect handed to the PassiveSystem: what it is (passiveType), whether it adds or removes, and its values.
public class Passive
{
    public class Kind
    {
        public PassiveType type;
        public SRPassive record;
        public float value;
        public int callCount;

        public bool IsTemporary => record != null && record.isTemporary;

        public IEnumerable<SRPassive.ActiveItem> LinkedSkill
        {
            get { if (record != null) yield return record.activeType; }
        }

        public void Call()
        {
            callCount++;
        }

        public void Update(float inValue)
        {
            // A positive max caps the value: with a max of 50, an input of 80 gives 50. A max of
            // 0, or no record, leaves 80 as it is.
            value = record != null && record.maxAmount > 0f ? Math.Min(inValue, record.maxAmount) : inValue;
        }
    }

    public Kind passiveType;
    public PassiveFunction function;
    public int[] effectData;

    public Passive(PassiveType inType, PassiveFunction inFunction, SRPassive inRecord)
    {
        passiveType = new Kind { type = inType, record = inRecord, value = inRecord != null ? inRecord.amount : 0f };
        function = inFunction;
        effectData = inRecord == null ? new int[4] : new[] { (int)inRecord.amount, (int)inRecord.maxAmount, (int)inRecord.value, (int)inRecord.duration };
    }

    public static PassiveType DBTypeToPassiveType(string inName)
    {
        PassiveType type;
        // Parsing ignores case, and an unknown name gives PassiveType's default value.
        return Enum.TryParse(inName, true, out type) ? type : default(PassiveType);
    }
}
