/*
 * On spawn, the tail segments are moved to the head's parent so they can trail behind the head; on
 * despawn they go back under the head.
 */
using System.Collections.Generic;
using UnityEngine;

public class SnakeMoving : MonoBehaviour
{
   public Transform head;
   
   public SWS.splineMove spline;
   
   public List<TailMovment> segments;

   protected void OnSpawned()
   {
      foreach(var tail in segments)
         tail.transform.SetParent(head.parent);
   }
 
   protected void OnDespawned() 
   {
      foreach(var tail in segments)
         tail.transform.SetParent(head);
   }
}
