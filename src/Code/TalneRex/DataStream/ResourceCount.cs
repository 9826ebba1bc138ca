/*
 * Reference-counts one asset loaded either from Resources or through Addressables, loading it on
 * the first reference and unloading it only after a delay once the references are gone. A caller
 * adds references, synchronously or with a callback, later calls RemoveReference, and calls
 * CountdownRelease each tick with the frame's delta time; a true return means the asset has just
 * been unloaded. The fields _count, _countdown and the stored request are shared by these calls.
 * Adding a reference zeroes _countdown, which cancels a release that is still pending.
 */
using System;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace TalneRex.Manager
{
    /// <summary>
    /// The base members do nothing: IsDone is false, RemoveReference is empty and CountdownRelease
    /// never reports a release; the subclasses below supply the real behaviour.
    /// </summary>
    public class BaseCount
    {
        public string resourcePath = "";
        public int _count = 0;
        /// <summary>
        /// Seconds left before the asset is unloaded; 0 means no release is pending, because
        /// CountdownRelease only acts while this is above zero.
        /// </summary>
        public float _countdown = 0f;
        /// <summary>
        /// Only the Addressables path sets this, when a load finishes with a null result.
        /// </summary>
        public bool _notExist = false;

        public bool NotExist => _notExist;

        public virtual bool IsDone => false;

        // Remove One reference
        public virtual void RemoveReference() { }

        //  Real Release in countdown time. 
        public virtual bool CountdownRelease(float inDeltaTime) => false;
    }

    public class ResourceCount<T> : BaseCount where T : UnityEngine.Object
    {
        public T resource = null;

        public ResourceRequest _asyncRequest;

        public System.Action<ResourceCount<T>> _completed;

        public override bool IsDone
        {
            get
            {
                // False until an asynchronous load has been started, so an asset loaded only
                // through AddReference still reports not done.
                if (_asyncRequest == null)
                    return false;

                return _asyncRequest.isDone;
            }
        }


        // Add One Reference , If It's 1st, Actually Load the asset.
        public bool AddReference()
        {
            // Zeroing the countdown keeps an asset whose count had dropped to zero from being
            // unloaded on a later CountdownRelease.
            _countdown = 0f;
            if (_count == 0)
            {
                // A failed load returns false before the increment, so _count stays 0 and the next
                // call tries to load again.
                resource = Resources.Load<T>(resourcePath);

                if (resource == null)
                {
                    Debug.LogError("Resource Not Found 1 " + resourcePath);
                    return false;
                }

            }
            _count++;

            return true;
        }

        public bool AddReferenceAsync(System.Action<ResourceCount<T>> inCallback)
        {
            _countdown = 0f;
            // There are three cases. The first reference starts the load, and its callback
            // replaces any earlier _completed. A later reference gets its callback at once if the
            // asset is already loaded; otherwise the callback is chained onto _completed. For
            // example, three calls made before the load finishes give one request, and OnLoaded
            // then invokes all three callbacks.
            if (_count == 0)
            {
                var request = Resources.LoadAsync<T>(this.resourcePath);

                if (request == null)
                {
                    Debug.LogError("Resource Not Found 2 " + resourcePath);   // This resource isn't exist.
                    return false;
                }

                _asyncRequest = request;
                _completed = inCallback;
                request.completed += OnLoaded;
            }
            else if (resource != null)
                inCallback?.Invoke(this);
            else
                _completed += inCallback;
            // The count rises in every case, including while the load is still pending.
            _count++;

            return true;
        }

        public void OnLoaded(AsyncOperation inAsyncOperation)
        {
            ResourceRequest aR = (ResourceRequest)inAsyncOperation;
            if (aR != null && aR.asset != null)
            {
                // Because of the cast with as, an asset of another type leaves resource null, and
                // the pending callbacks are never invoked.
                this.resource = aR.asset as T;

                if (resource == null)
                {
                    Debug.LogError("Resource Not Found 3 " + resourcePath);   // This resource isn't exist.
                    return;
                }

                if (this._completed != null)
                {
                    this._completed(this);
                }
            }
            else
            {
                Debug.LogError("Resource Not Found 4 " + resourcePath);
            }
        }

        // Remove On Reference. If It's 0, Release in 10 sec. 
        public override void RemoveReference()
        {
            _count--;

            if (_count <= 0)
            {
                // Example: two references, then two removals, bring _count to 0 and start a 10
                // second countdown.
                _countdown = 10f;
            }
        }

        // Actually Release.
        public override bool CountdownRelease(float inDeltaTime)
        {
            if (_countdown > 0f)
            {
                // Example: with a countdown of 10 and a delta of 4 per call, the values are 6,
                // then 2, then 0. The third call unloads the asset and returns true.
                _countdown = Mathf.Max(_countdown - inDeltaTime, 0f);
                if (_countdown <= 0f)
                {
                    Resources.UnloadAsset(this.resource);
                    this.resource = null;
                    return true;
                }
            }

            return false;
        }
    }

    public partial class AddressableCount<T> : BaseCount where T : UnityEngine.Object
    {
        public T resource = null;
        public AsyncOperationHandle<T> _asyncRequest;
        public override bool IsDone
        {
            get
            {
                if (!_asyncRequest.IsValid())
                    return false;
                return _asyncRequest.IsDone;
            }
        }

        /// <summary>
        /// Because the method is async void, callers cannot await it and learn the outcome only
        /// through the callback. A valid handle marks a load already started: awaiting its Task
        /// lets callers share one load and finishes at once if that load is done.
        /// </summary>
        public async void AddReferenceAsync(System.Action<AddressableCount<T>> inCallback, bool inCallbackWhenNotExist)
        {
            _countdown = 0f;
            if (!_asyncRequest.IsValid())
            {
                // Search Label name assetPath. 
                _asyncRequest = Addressables.LoadAssetAsync<T>(this.resourcePath);
                await _asyncRequest.Task;

                if (_asyncRequest.Result == null)
                {
                    UnityEngine.Debug.LogError("Addressable Async Resource Not Found 1" + resourcePath);
                    // A missing asset is flagged, and the callback runs only if
                    // inCallbackWhenNotExist is set. Returning here skips the increment, so the
                    // count is unchanged.
                    _notExist = true;

                    if (inCallback != null && inCallbackWhenNotExist)
                        inCallback(this);

                    return;
                }

                _notExist = false;

                this.resource = _asyncRequest.Result;

                if (inCallback != null)
                    inCallback(this);
            }
            else if(_asyncRequest.IsValid())
            {
                await _asyncRequest.Task;
                if (_asyncRequest.Result == null)
                {
                    UnityEngine.Debug.LogError("Addressable Async Resource Not Found 1" + resourcePath);
                    _notExist = true;

                    if (inCallback != null && inCallbackWhenNotExist)
                        inCallback(this);

                    return;
                }

                _notExist = false;

                this.resource = _asyncRequest.Result;

                if (inCallback != null)
                    inCallback(this);
            }
            else
                _notExist = false;

            // The count rises only after a non-null result.
            _count++;
        }

        // Remove On Reference. If It's 0, Release in 10 sec. 
        public override void RemoveReference()
        {
            _count--;

            if (_count <= 0)
            {
                _countdown = 10f;
            }
        }

        // Actually Release.
        public override bool CountdownRelease(float inDeltaTime)
        {
            if (this._countdown > 0f)
            {
                this._countdown = Mathf.Max(this._countdown - inDeltaTime, 0f);
                if (_countdown <= 0f)
                {
                    Addressables.Release(this._asyncRequest);
                    // Resetting the handle makes IsValid false, so the next AddReferenceAsync
                    // starts a fresh load instead of awaiting the released one.
                    this._asyncRequest = default;
                    this.resource = null;
                    return true;
                }
            }

            return false;
        }

    }

}
