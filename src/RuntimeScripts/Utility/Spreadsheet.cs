using system=System;
using collections=System.Collections;
using genericScript = System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace TalneRex.Utility
{
    public class Spreadsheet
    {
        public string _fileName;
        public genericScript.Dictionary<string, int> _headings;
        public string[][] _datas;

        #region Set/Get
        public string Name { [MethodImpl(MethodImplOptions.NoInlining)]get { return default(string);}}
        #endregion
        #region Public
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ParseFile(TextAsset inTextFile) { return default; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetNumRows() { return default; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetHeadingIndex(string inHeading) { return default; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetValue(string inHeading, int inRow, string inDefaultVal) { return default; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetValue(int inHeadingIndex, int inRow, string inDefaultVal) { return default; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GetBool(string inHeading, int inRow, bool inDefaultVal) { return default; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GetBool(int inHeadingIndex, int inRow, bool inDefaultVal) { return default; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetInt(string inHeading, int inRow, int inDefaultVal) { return default; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetInt(int inHeadingIndex, int inRow, int inDefaultVal) { return default; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public float GetFloat(string inHeading, int inRow, float inDefaultVal) { return default; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public float GetFloat(int inHeadingIndex, int inRow, float inDefaultVal) { return default; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public type GetEnum<type>(string inHeading, int inRow, type inDefaultVal) { return default; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public type GetEnum<type>(int inHeadingIndex, int inRow, type inDefaultVal) { return default; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Vector2 GetVector2(string inHeading, int inRow, Vector2 inDefaultVal) { return default; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Vector2 GetVector2(int inHeadingIndex, int inRow, Vector2 inDefaultVal) { return default; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LoadHeadings(string line) { }
        #endregion
    }
}
