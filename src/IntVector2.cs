  /// <summary>
  /// Whole grid coordinates, rounded from positions and sizes.
  /// </summary>
  public struct IntVector2 {
   public int x;
   public int y;

   public IntVector2(float x, float y) {
       this.x = (int)System.Math.Round(x);
       this.y = (int)System.Math.Round(y);
   }
}
