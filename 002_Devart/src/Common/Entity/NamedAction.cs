namespace Devart.Common.Entity {
    /// <summary>
    /// Replaces the inherited Target with a plain object name. That name can be set through
    /// ObjectName but cannot be read back through it.
    /// </summary>
    internal abstract class NamedAction : SqlActionBase {
        
        private string objectName;
        
        protected NamedAction(ActionTarget target) : 
                base(target) {
        }
        
        /// <summary>
        /// This hides the base Target, so a caller that casts to SqlActionBase gets the
        /// ActionTarget and not this name.
        /// </summary>
        public new string Target {
            get {
                return objectName;
            }
        }
        
        public string ObjectName {
            set {
                objectName = value;
            }
        }
    }
}
