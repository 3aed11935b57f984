namespace App.Entities {
    using System;
    using Disposal2;
    
    
    /// <summary>Base class for objects that can be deleted.</summary>
    public abstract class DeletableObject : Disposal2.DisposableBase {
        
        private EventHandler deleted;
        
        protected DeletableObject() {
        }
        
        /// <summary>Raises the Deleted event and disposes this instance.</summary>
        public virtual void Delete() {
            ThrowIfDisposed();
            OnDeleted(EventArgs.Empty);
            Dispose();
        }
        
        /// <summary>Event indicating that this instance has been deleted.</summary>
        public event EventHandler Deleted {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                this.deleted = ((EventHandler)(System.Delegate.Combine(this.deleted, value)));
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                this.deleted = ((EventHandler)(System.Delegate.Remove(this.deleted, value)));
            }
        }
        
        /// <summary>Fires the Deleted event of this instance.</summary>
        protected void OnDeleted(EventArgs e) {
            if ((deleted != null)) {
                deleted(this, e);
            }
        }
    }
}
