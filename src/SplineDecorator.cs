using UnityEngine;
  public class SplineDecorator : MonoBehaviour {
   public BezierSpline spline;
   public Transform item;
   public int frequency;
   /// <summary>
   /// Seconds each item runs behind the one before; one trip takes childCount times this.
   /// </summary>
   public float interval;

   float elapsed;

   void Start() {
       for (int i = 0; i < frequency; i++) {
           Instantiate(item).parent = transform;
       }
   }

   void Update() {
       elapsed += Time.deltaTime;
       // Generator sets the interval a frame after the items exist.
       if (interval <= 0)
           return;
       for (int i = 0; i < transform.childCount; i++) {
           float t = (elapsed - i * interval) / (transform.childCount * interval) % 1;
           transform.GetChild(i).position = spline.GetPoint(t < 0 ? t + 1 : t);
       }
   }
}
