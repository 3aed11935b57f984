/*
 * Watches the data folder through one static FileSystemWatcher and reports each create, change,
 * delete or rename there as one static Changed event. The static constructor builds the watcher
 * and wires its four events before enabling it, so subscribing to Changed or creating an instance
 * starts watching. All state is static and shared, and the instance constructor adds nothing.
 */
namespace App.Files {
    using System;
    using System.IO;
    
    
    /// <summary>
    /// Reports file changes in the data folder.
    /// </summary>
    public class FileWatcher {
        
        private static System.IO.FileSystemWatcher watcher;
        
        private static System.EventHandler changed;
        
        static FileWatcher() {
            watcher = new System.IO.FileSystemWatcher(AppPaths.AppPaths2.GetDataFolder(), NativeLoader.DecodeBase64Unicode(""));
            watcher.Created += (new System.IO.FileSystemEventHandler(OnFileChanged));
            watcher.Changed += (new System.IO.FileSystemEventHandler(OnFileChanged));
            watcher.Deleted += (new System.IO.FileSystemEventHandler(OnFileChanged));
            // Renamed needs a RenamedEventHandler, so it gets its own forwarding method.
            watcher.Renamed += (new System.IO.RenamedEventHandler(OnFileRenamed));
            // Enabled last so no event fires before every handler is attached.
            watcher.EnableRaisingEvents = true;
        }
        
        public FileWatcher() : 
                base() {
        }
        
        private static void OnFileRenamed(object sender, System.IO.RenamedEventArgs e) {
            OnChanged(e);
        }
        
        private static void OnFileChanged(object sender, System.IO.FileSystemEventArgs e) {
            OnChanged(e);
        }
        
        public static event System.EventHandler Changed {
            // Synchronized on a static accessor locks the type, serializing concurrent
            // subscriptions.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                changed = ((System.EventHandler)(System.Delegate.Combine(changed, value)));
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                changed = ((System.EventHandler)(System.Delegate.Remove(changed, value)));
            }
        }
        
        private static void OnChanged(System.EventArgs e) {
            // The sender is the watcher, and e stays a FileSystemEventArgs that subscribers can
            // cast.
            if ((changed != null)) {
                changed(watcher, e);
            }
        }
    }
}
