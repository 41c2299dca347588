// Plain stand-in for Unity's UI: a Text prints its text when it changes, in place of the screen.
namespace UnityEngine.UI;

  public class Text : Behaviour {
   public Color color;
   string shown = "";

   public string text {
       get { return shown; }
       set {
           if (value != shown)
               MonoBehaviour.print("[" + name + "] " + value);
           shown = value;
       }
   }
  }

  public class Image : Behaviour {
   public Color color;
  }
