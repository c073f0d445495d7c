namespace Devart.Common.Entity {
    /// <summary>
    /// Adds a plain object name to the action.
    /// </summary>
    internal abstract class NamedAction : SqlActionBase {
        
        private string objectName;
        
        protected NamedAction(ActionTarget target) : 
                base(target) {
        }
        
        public string ObjectName {
            get {
                return objectName;
            }
            set {
                objectName = value;
            }
        }
    }
}
