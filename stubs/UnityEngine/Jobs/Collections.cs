// Stand-in for Unity.Collections: NativeArray<T>, NativeList<T>, Allocator and the job-safety attributes (managed memory underneath).
using System;
using System.Collections;
using System.Collections.Generic;

namespace Unity.Collections
{
    public enum Allocator { Invalid, None, Temp, TempJob, Persistent }
    public enum NativeArrayOptions { UninitializedMemory, ClearMemory }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Parameter)] public sealed class ReadOnlyAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class WriteOnlyAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class NativeDisableParallelForRestrictionAttribute : Attribute { }

    // Copies of the struct share one buffer, as copies of a native container do.
    public struct NativeArray<T> : IEnumerable<T>, IDisposable where T : struct
    {
        T[] m_Buffer;
        /// <summary>
        /// The allocator and options are ignored, so memory is always cleared here, unlike Unity
        /// with UninitializedMemory.
        /// </summary>
        public NativeArray(int length, Allocator allocator, NativeArrayOptions options = NativeArrayOptions.ClearMemory) { m_Buffer = new T[length]; }
        public NativeArray(T[] array, Allocator allocator) { m_Buffer = (T[])array.Clone(); }
        public NativeArray(NativeArray<T> array, Allocator allocator) { m_Buffer = (T[])array.m_Buffer.Clone(); }
        public T this[int index] { get => m_Buffer[index]; set => m_Buffer[index] = value; }
        public int Length => m_Buffer?.Length ?? 0;
        public bool IsCreated => m_Buffer != null;
        /// <summary>
        /// Other copies keep the buffer after Dispose here, whereas Unity frees it for all copies.
        /// </summary>
        public void Dispose() { m_Buffer = null; }
        /// <summary>
        /// A longer source is partly copied here without error, whereas Unity throws unless both
        /// lengths match.
        /// </summary>
        public void CopyFrom(T[] array) => Array.Copy(array, m_Buffer, Length);
        public void CopyFrom(NativeArray<T> array) => Array.Copy(array.m_Buffer, m_Buffer, Length);
        public void CopyTo(T[] array) => Array.Copy(m_Buffer, array, Length);
        public T[] ToArray() => (T[])m_Buffer.Clone();
        public IEnumerator<T> GetEnumerator() => ((IEnumerable<T>)(m_Buffer ?? Array.Empty<T>())).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public struct NativeList<T> : IDisposable where T : struct
    {
        List<T> m_List;
        public NativeList(Allocator allocator) : this(1, allocator) { }
        public NativeList(int initialCapacity, Allocator allocator) { m_List = new List<T>(initialCapacity); }
        public T this[int index] { get => m_List[index]; set => m_List[index] = value; }
        public int Length => m_List?.Count ?? 0;
        public bool IsCreated => m_List != null;
        public void Add(T value) => m_List.Add(value);
        public void Clear() => m_List.Clear();
        public void Dispose() { m_List = null; }
    }
}

namespace Unity.Collections.LowLevel.Unsafe
{
    // The game only names this namespace in a using line.
    public static class UnsafeUtility { }
}
