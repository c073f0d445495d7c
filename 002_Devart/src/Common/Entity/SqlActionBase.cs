/*
 * Base for migration actions. Each action fixes its target once at construction, and through Visit
 * it calls the matching method on a DdlStatementVisitor so it can be written out.
 */
namespace Devart.Common.Entity {
    internal abstract class SqlActionBase {
        
        private ActionTarget actionTarget;
        
        public SqlActionBase(ActionTarget target) {
            this.Target = target;
        }
        
        public ActionTarget Target {
            get {
                return actionTarget;
            }
            private set {
                actionTarget = value;
            }
        }
        
        public abstract void Visit(DdlStatementVisitor visitor);
    }
}
