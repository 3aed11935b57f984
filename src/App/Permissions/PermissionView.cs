namespace App.Permissions
{
    public class PermissionView
    {
        /// <summary>
        /// A default AccessState is Selected, because Selected has the value 0.
        /// </summary>
        public enum AccessState
        {
            Selected = 0,
            Deselected = 1,
            Unknown = 2
        }
    }
}
