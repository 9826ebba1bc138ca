/*
 * Holds the scene's fire effects and sounds and, each frame, runs a check of burning receivers as
 * a Unity job. Receivers registered through AddFireLoopJob sit in an on-fire list. Update
 * completes the job scheduled on the previous frame, drops receivers that are null or no longer
 * burning, then lets CheckOnFire build a combined bounding box and schedule the next job.
 * _jobStatus and _jobHandle carry the scheduled job across frames, so it is completed before its
 * lists change. Init must run first, since it sets the static instance and creates the lists and
 * the job.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using Unity.Jobs;
using TalneRex.Utility;
using TalneRex.Objects;

namespace TalneRex.Manager
{
    public partial class FireSystemManager : AbstractGameManager
    {
        [Header("Fire System")]
        public AssignableMeshEffect destroyFromFireEffect;
        public AssignableMeshEffect fireSystemFireEffect;
        public AssignableMeshEffect fireSystemSmokeEffect;
        public AssignableMeshEffect fireSystemDamageActorEffect;
        public PoolNames.MasterAudioSound destroyFromFireSound;
        public PoolNames.MasterAudioSound fireIgniteSound;
        public PoolNames.MasterAudioSound fireExtinguishSound;
        public bool pauseAllFire = false;
        /// <summary>
        /// Set only in Init; Inst returns null before that.
        /// </summary>
        public static FireSystemManager _inst;

        public List<FireSystemReceiver> _activeFireSystem = new List<FireSystemReceiver>();
        public List<FireSystemReceiver> _activeFireSystemForJobs = new List<FireSystemReceiver>();
        public List<FireSystemReceiver> _onFireLoopForJobs = new List<FireSystemReceiver>();
        /// <summary>
        /// A default Bounds, with zero centre and zero size, passed to the job when no receiver is
        /// burning.
        /// </summary>
        public Bounds _emptyBounds = new Bounds();
        public JobStatus _jobStatus = JobStatus.Idle;
        public JobHandle _jobHandle;
        public FireLoopJob _fireLoopJob;

        public static FireSystemManager Inst { get { return _inst; } }
        public List<FireSystemReceiver> ActiveFireSystem { get { return _activeFireSystem; } }

        // Each frame the last check's results go to the receivers, then the fires are checked again.
        public void Update()
        {
            // Non-burning receivers alone do not keep the loop running: with no burning receiver
            // and no job in flight, nothing is scheduled.
            if (pauseAllFire || (_onFireLoopForJobs.Count == 0 && _jobStatus != JobStatus.Ongoing))
                return;
            // The previous job is completed before the list is pruned, so the worker has finished
            // with the list when entries are removed.
            FinishOnFireJob();
            _onFireLoopForJobs.RemoveAll(r => r == null || !r._onFire);
            CheckOnFire();
        }

        public override IEnumerator Init()
        {
            _inst = this;
            _activeFireSystemForJobs = new List<FireSystemReceiver>();
            _onFireLoopForJobs = new List<FireSystemReceiver>();
            _fireLoopJob = new FireLoopJob();
            yield return null;

        }

        public override void Destroy()
        {
            // Completing the handle first makes any running job finish before the lists it was
            // given are cleared.
            _jobHandle.Complete();
            _fireLoopJob = default;
            _activeFireSystemForJobs.Clear();
            _onFireLoopForJobs.Clear();
        }

        public AssignableMeshEffect GetAttachableFire()
        {
            return fireSystemFireEffect;
        }

        public AssignableMeshEffect GetAttachableSmoke()
        {
            return fireSystemSmokeEffect;
        }

        public AssignableMeshEffect GetAttachableActorDamageEffect()
        {
            return fireSystemDamageActorEffect;
        }

        public void DestroyFromFire(Transform itemTransform, AssignableMesh assignableMesh, bool playSound = true)
        {
            if (playSound)
                destroyFromFireSound.PlaySoundAndForget(itemTransform.position);

            destroyFromFireEffect.Create(itemTransform, assignableMesh);
        }

        public void AddFireLoopJob(FireSystemReceiver inOnFireLoop)
        {
            // The Contains check keeps a receiver from being listed twice, so it is checked once
            // per job.
            if(!_onFireLoopForJobs.Contains(inOnFireLoop))
                _onFireLoopForJobs.Add(inOnFireLoop);
        }

        public void CheckOnFire()
        {
            // The status becomes Ongoing only when the Process callback supplies a handle;
            // otherwise it stays Finished, and FinishOnFireJob, which acts only on Ongoing, skips
            // Complete and End.
            _jobStatus = JobStatus.Finished;
            int onIn = 0;
            Bounds activeBounds = new Bounds();
            // While receivers are gathered, the centre field holds the running minimum corner and
            // the size field holds the running maximum corner; they start at extremes so the first
            // receiver replaces them.
            activeBounds.center = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            activeBounds.size = new Vector3(float.NegativeInfinity, float.NegativeInfinity, float.NegativeInfinity);
            for (int i = 0; i < _activeFireSystemForJobs.Count; i++)
            {
                FireSystemReceiver fireSystemReceiver = _activeFireSystemForJobs[i];
                if(fireSystemReceiver == null)
                    continue;
                
                // Only enabled receivers that are not yet burning widen the box and add to onIn,
                // which is passed to the job as a count.
                if (fireSystemReceiver.enabled == true && fireSystemReceiver._onFire == false)
                {
                    if (fireSystemReceiver._minBounds.x < activeBounds.center.x)
                        activeBounds.center = new Vector3(fireSystemReceiver._minBounds.x, activeBounds.center.y, activeBounds.center.z);  

                    if (fireSystemReceiver._minBounds.y < activeBounds.center.y)
                        activeBounds.center = new Vector3(activeBounds.center.x, fireSystemReceiver._minBounds.y, activeBounds.center.z);    

                    if (fireSystemReceiver._minBounds.z < activeBounds.center.z)
                        activeBounds.center = new Vector3(activeBounds.center.x, activeBounds.center.y, fireSystemReceiver._minBounds.z);   

                    if (fireSystemReceiver._maxBounds.x > activeBounds.size.x)
                        activeBounds.size = new Vector3(fireSystemReceiver._maxBounds.x, activeBounds.size.y, activeBounds.size.z);

                    if (fireSystemReceiver._maxBounds.y > activeBounds.size.y)
                        activeBounds.size = new Vector3(activeBounds.size.x, fireSystemReceiver._maxBounds.y, activeBounds.size.z);

                    if (fireSystemReceiver._maxBounds.z > activeBounds.size.z)
                        activeBounds.size = new Vector3(activeBounds.size.x, activeBounds.size.y, fireSystemReceiver._maxBounds.z);

					onIn++;
                }
            }

            int hasOn = 0;
            for (int i = 0; i < _onFireLoopForJobs.Count; i++)
            {
                FireSystemReceiver fireSystemReceiver = _onFireLoopForJobs[i];
                if(fireSystemReceiver == null)
                    continue;
                
                // Only enabled receivers that are burning widen the box here; hasOn decides
                // whether the combined box or _emptyBounds is sent.
                if (fireSystemReceiver.enabled == true && fireSystemReceiver._onFire == true)
                {
                    if (fireSystemReceiver._minBounds.x < activeBounds.center.x)
                        activeBounds.center = new Vector3(fireSystemReceiver._minBounds.x, activeBounds.center.y, activeBounds.center.z);  

                    if (fireSystemReceiver._minBounds.y < activeBounds.center.y)
                        activeBounds.center = new Vector3(activeBounds.center.x, fireSystemReceiver._minBounds.y, activeBounds.center.z);    

                    if (fireSystemReceiver._minBounds.z < activeBounds.center.z)
                        activeBounds.center = new Vector3(activeBounds.center.x, activeBounds.center.y, fireSystemReceiver._minBounds.z);   

                    if (fireSystemReceiver._maxBounds.x > activeBounds.size.x)
                        activeBounds.size = new Vector3(fireSystemReceiver._maxBounds.x, activeBounds.size.y, activeBounds.size.z);

                    if (fireSystemReceiver._maxBounds.y > activeBounds.size.y)
                        activeBounds.size = new Vector3(activeBounds.size.x, fireSystemReceiver._maxBounds.y, activeBounds.size.z);

                    if (fireSystemReceiver._maxBounds.z > activeBounds.size.z)
                        activeBounds.size = new Vector3(activeBounds.size.x, activeBounds.size.y, fireSystemReceiver._maxBounds.z);

                    hasOn++;
                }
            }

            bool hasActive = false;
            for (int i = 0; i < 3; i++)
            {
                if (activeBounds.size[i] == Mathf.NegativeInfinity)
                    activeBounds.size = new Vector3
                        (i == 0 ? 5f : activeBounds.center.x, 
                        i == 1 ? 5f : activeBounds.center.y, 
                        i == 2 ? 5f : activeBounds.center.z);
                else
                {
                    hasActive = true;

                    // An axis with a real maximum is turned into an extent, max minus min, while
                    // the centre keeps the minimum corner. Example: a min x of 2 and a max x of 10
                    // give a size x of 8.
                    if (activeBounds.size[i] > activeBounds.center[i])
                    {
                        Vector3 boundsSize = activeBounds.size;
                        boundsSize[i] -= activeBounds.center[i];
                        activeBounds.size = boundsSize;
                    }
                    else
                    {
                        Vector3 boundsSize = activeBounds.size;
                        // When max is not above min, as with one flat receiver at x = 3, the axis
                        // gets a fixed size of 5.
                        boundsSize[i] = 5f;
                        activeBounds.size = boundsSize;
                    }

                }
            }

            if (hasActive == false)
            {
                for (int i = 0; i < 3; i++)
                {
                    if (activeBounds.size[i] == Mathf.NegativeInfinity)
                        activeBounds.size = new Vector3
                            (i == 0 ? 5f : activeBounds.center.x,
                            i == 1 ? 5f : activeBounds.center.y,
                            i == 2 ? 5f : activeBounds.center.z);
                    else
                    {
                        hasActive = true;
                    }
                }
            }

            // When hasOn is 0, the box built above is replaced by _emptyBounds, so only
            // non-burning receivers contribute nothing to the job's bounds.
            _fireLoopJob.Start(this, _onFireLoopForJobs, onIn, (hasOn == 0) ? _emptyBounds : activeBounds);
            _fireLoopJob.Process(cmd =>
            {

                // The handle is kept so that the next Update, or Destroy, can wait on this job.
                _jobHandle = cmd;
                _jobStatus = JobStatus.Ongoing;
            });
        }

        public void FinishOnFireJob()
        {
            if (_jobStatus == JobStatus.Ongoing)
            {
                // Complete blocks until the worker finishes; only then is End called on the job
                // and the status returned to Idle for the next schedule.
                _jobHandle.Complete();
                _fireLoopJob.End();
                _jobStatus = JobStatus.Idle;
            }
        }
    }
}
