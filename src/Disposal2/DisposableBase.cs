namespace Disposal2
{
    /// <summary>
    /// Disposable class base implementation.
    /// </summary>
    public abstract class DisposableBase : global::System.IDisposable
    {

        #region Private fields, auto properties, property placeholders

        /// <summary>
        /// isDisposed is set once and never cleared.
        /// </summary>
        private bool isDisposed;
        private global::System.EventHandler disposedHandler;

        #endregion

        #region Constructors, destructor

        /// <summary>
        /// Creates a new instance of the <see cref="DisposableBase"/> class.
        /// </summary>
        protected DisposableBase()
        {
        }

        #endregion

        #region Public and override methods, operators and property members

        /// <summary>
        /// Throws a <see cref="System.ObjectDisposedException"/> if called after object disposal.
        /// </summary>
        protected void ThrowIfDisposed()
        {

            if (this.isDisposed)
            {
                throw new global::System.ObjectDisposedException(this.GetType().Name);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the object has been disposed.
        /// </summary>
        public bool IsDisposed
        {
            get
            {
                return this.isDisposed;
            }
        }

        #endregion

        #region Public and override events

        /// <summary>
        /// Occurs upon disposal of the component.
        /// </summary>
        public event global::System.EventHandler Disposed
        {
            add
            {
                // Adding and removing lock this instance so that concurrent changes to the
                // delegate are not lost.
                lock (this)
                {
                    this.disposedHandler += value;
                }
            }
            remove
            {
                lock (this)
                {
                    this.disposedHandler -= value;
                }
            }
        }

        /// <summary>
        /// Raises the <see cref="Disposed"/> event.
        /// </summary>
        /// <param name="e">An instance of the <see cref="System.EventArgs"/> class.</param>
        protected void RaiseDisposed(global::System.EventArgs e)
        {
            // Copying the handler to a local first means a concurrent unsubscribe cannot null it
            // between the check and the call.
            global::System.EventHandler handler = this.disposedHandler;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Deletes the <see cref="DisposableBase"/> object.
        /// </summary>
        public void Dispose()
        {

            this.Dispose(true);
            // Skips the finalizer, because disposal has already happened.
            global::System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Deletes the <see cref="DisposableBase"/> object.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {

            // After the first call, later calls do nothing.
            if (!this.isDisposed)
            {
                // Disposed is raised only on an explicit Dispose, never from the finalizer. It is
                // raised before isDisposed is set, so handlers still see IsDisposed as false.
                if (disposing)
                {
                    this.RaiseDisposed(global::System.EventArgs.Empty);
                }
                this.isDisposed = true;
            }
        }

        /// <summary>
        /// Deletes the <see cref="DisposableBase"/> object.
        /// </summary>
        ~DisposableBase()
        {

            // On the finalizer path disposing is false, so no event is raised and subclasses skip
            // their managed cleanup.
            this.Dispose(false);
        }


        #endregion

    }
}
