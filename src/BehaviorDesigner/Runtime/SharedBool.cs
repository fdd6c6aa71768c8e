namespace BehaviorDesigner.Runtime
{
    [System.Serializable]
    public class SharedBool : SharedVariable<bool>
    {
        public SharedBool()
        {
        }
        /// <summary>
        /// Lets a plain bool be assigned wherever a SharedBool is expected; each conversion builds
        /// a new instance holding the value in mValue.
        /// </summary>
        public static implicit operator SharedBool(bool value) {
            return new SharedBool { mValue = value };
        }
    }
}
