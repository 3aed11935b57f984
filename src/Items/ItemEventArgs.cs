/*
 * Event arguments that carry one project item in a read-only field.
 */
namespace Items
{
    using System;
    using Projects;

    public class ItemEventArgs : EventArgs 
    {
        public readonly IProjectItem Item;

        public ItemEventArgs(IProjectItem item)
        {
            this.Item = item;
        }
    }
}
