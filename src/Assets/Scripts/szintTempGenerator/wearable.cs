/*
 * Marks an item as worn or taken off and stores the wearer's player number. While it is worn, the
 * item's colliders are switched off, and the state is passed to any attached sunglass component.
 */
using UnityEngine;

public class wearable : MonoBehaviour
{
   public wearableType tipus;
   public Collider[] c;
   public int player;
   public szbglasscript sunglass;
   public Renderer[] Renderers;
   public bool wearing;
   public bool useCenterObj;
   public Transform CenterObj;

   public void Wear(bool puton, int _player = -1)
   {
      wearing = puton;
      // Taking the item off without a player number resets player to -1.
      player = _player;
      foreach (Collider col in c)
      {
         col.enabled = !puton;
      }

      if (sunglass != null)
      {
         sunglass.Puton(puton);
      }
   }
}
