  public static class LineRate {
   /// <summary>
   /// One line of the poem spans four beats: 4 seconds a line gives 60 BPM, 3 gives 80.
   /// </summary>
   public static int ToBpm(float tempo) {
       return (int)System.Math.Round(240 / tempo);
   }
}
