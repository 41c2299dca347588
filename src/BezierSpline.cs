using UnityEngine;
  public class BezierSpline : MonoBehaviour {
   /// <summary>
   /// Control points in the world.
   /// </summary>
   public Vector3[] points = new Vector3[0];

   public void Reset(int count) {
       points = new Vector3[count];
   }

   public void SetControlPoint(int index, Vector3 point) {
       points[index] = point;
   }

   /// <summary>
   /// The point at t, 0 to 1, on the Bezier curve of all the control points, by de Casteljau's
   /// construction.
   /// </summary>
   public Vector3 GetPoint(float t) {
       Vector3[] blend = (Vector3[])points.Clone();
       for (int n = blend.Length - 1; n > 0; n--) {
           for (int i = 0; i < n; i++) {
               blend[i] = blend[i] + (blend[i + 1] - blend[i]) * t;
           }
       }
       return blend[0];
   }
}
