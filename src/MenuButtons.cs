/*
 * Handlers for menu buttons: four open external pages in the browser, and two swap panels by
 * hiding this button's parent and activating a sibling of that parent by child index.
 */
using UnityEngine;
using UnityEngine.UI;
  public class MenuButtons : MonoBehaviour {
   public void OpenTwitter() {
       Application.OpenURL("https://twitter.com/example_author");
   }

   public void OpenPatreon() {
       Application.OpenURL("http://patreon.com/example_creator");
   }

   public void OpenCredits() {
       // These indexes depend on the child order under the grandparent; reordering the panels
       // breaks both buttons.
       transform.parent.parent.GetChild(4).gameObject.SetActive(true);
       transform.parent.gameObject.SetActive(false);
   }

   public void OpenWebsite() {
       Application.OpenURL("http://author.example");
   }

   public void OpenMattWebsite() {
       Application.OpenURL("http://composer.example");
   }

   public void OpenMattTwitter() {
       Application.OpenURL("https://twitter.com/example_composer");
   }

   public void CreditsToMainMenu() {
       transform.parent.parent.GetChild(1).gameObject.SetActive(true);
       transform.parent.gameObject.SetActive(false);
   }
   
}
