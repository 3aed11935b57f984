namespace SettingsData {

   /// <summary>
   /// Merge has value 0, so an unset SaveMode field means Merge.
   /// </summary>
   public enum SaveMode {
      Merge,
      Overwrite
   }
}
