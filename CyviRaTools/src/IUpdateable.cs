namespace CyviRa.Tools
{
    public interface IUpdateable
    {
        /// <summary>
        /// Replacement Update method that is controlled by the Update Controller
        /// </summary>
        void ManagedUpdate();
        /// <summary>
        /// Called from the manager's FixedUpdate, only for objects added without lateUpdate.
        /// </summary>
        void ManagedFixedUpdate();
    }
}
