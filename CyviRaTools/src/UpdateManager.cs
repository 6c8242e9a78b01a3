/*
 * Runs registered IUpdateable objects from one MonoBehaviour: callers register with AddUpdateable,
 * choosing the Update or LateUpdate list, and Unity's Update, FixedUpdate and LateUpdate callbacks
 * walk those lists, calling ManagedUpdate or ManagedFixedUpdate on each entry. Awake sets the
 * static Instance, so callers can reach it only after the first instance has awoken. Null entries
 * found during a walk are dropped from the list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyviRa.Tools
{
    public partial class UpdateManager : MonoBehaviour
    {
        /// <summary>
        /// Set by the first UpdateManager to awake; a later one destroys its own component and
        /// leaves this unchanged.
        /// </summary>
        public static UpdateManager Instance { get; private set; }

        private readonly List<IUpdateable> updateList = new List<IUpdateable>();
        private readonly List<IUpdateable> lateUpdateList = new List<IUpdateable>();

        /// <summary>
        /// The same object added twice is called twice per frame.
        /// </summary>
        public void AddUpdateable(IUpdateable updateable, bool lateUpdate = false)
        {
            if (lateUpdate)
            {
                lateUpdateList.Add(updateable);
            }
            else
            {
                updateList.Add(updateable);
            }
        }

        /// <summary>
        /// Removes one occurrence, looking in the Update list before the LateUpdate list.
        /// </summary>
        public void RemoveUpdateable(IUpdateable updateable)
        {
            if (updateList.Contains(updateable))
            {
                updateList.Remove(updateable);
            }
            else if (lateUpdateList.Contains(updateable))
            {
                lateUpdateList.Remove(updateable);
            }
        }

        private void Awake()
        {
            if (!Instance)
            {
                Instance = this;
            }
            else
            {
                Destroy(this);
                return;
            }
        }

        private void OnApplicationQuit()
        {
        }

        private void Update()
        {
            for (var i = 0; i < updateList.Count; i++)
            {
                var element = updateList[i];
                if (element != null)
                {
                    element.ManagedUpdate();
                }
                else
                {
                    updateList.RemoveAt(i);
                    // Steps back so the entry shifted into slot i is not skipped.
                    i--;
                }
            }
        }

        private void FixedUpdate()
        {
            // Only the Update list is walked here, so objects added with lateUpdate true never get
            // ManagedFixedUpdate.
            for (var i = 0; i < updateList.Count; i++)
            {
                var element = updateList[i];
                if (element != null)
                {
                    element.ManagedFixedUpdate();
                }
                else
                {
                    updateList.RemoveAt(i);
                    i--;
                }
            }
        }

        private void LateUpdate()
        {
            for (var i = 0; i < lateUpdateList.Count; i++)
            {
                var element = lateUpdateList[i];
                if (element != null)
                {
                    // Late entries use the same ManagedUpdate method, called after every Update of
                    // the frame has run.
                    element.ManagedUpdate();
                }
                else
                {
                    lateUpdateList.RemoveAt(i);
                    i--;
                }
            }
        }
    }
}
