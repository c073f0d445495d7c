/*
 * Holds the behaviour for a database delete; a new instance starts at ModelObjectsOnly, and the
 * property can be changed freely afterwards.
 */
namespace Devart.Common.Entity {
    internal class DeleteDatabaseOptions {
        
        private DeleteDatabaseBehaviour deleteBehaviour;
        
        internal DeleteDatabaseOptions() {
            this.DeleteBehaviour = DeleteDatabaseBehaviour.ModelObjectsOnly;
        }
        
        public DeleteDatabaseBehaviour DeleteBehaviour {
            get {
                return deleteBehaviour;
            }
            set {
                deleteBehaviour = value;
            }
        }
    }
}
