  public static class StartupOptions {
   /// <summary>
   /// Seconds between two lines of the poem, chosen before a poem starts.
   /// </summary>
   public static float tempo = 3f;
}
