namespace SettingsData {

   /// <summary>
   /// Stored as an int in the Sequence column and in saved files, so existing values must not
   /// change.
   /// </summary>
   public enum Category {
      Manual = 0,
      Hourly = 1,
      Day = 2,
      Week = 3,
      Month = 4
   }
}
