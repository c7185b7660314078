/*
 * Sets a wheel collider's radius, mass and friction from one of three sources: the mounted wheel
 * part, the car's hub type, or a fallback hub type. It then places a visual transform at the
 * collider's pose. Update runs Graphics and then WheelSize every frame. An optional second
 * collider copies the first collider's size and friction, and the two poses are averaged. A radius
 * change on a car calls UpdWheelLockSize.
 */
using UnityEngine;

public class wheelgraphicsscript : MonoBehaviour
{
   public float sideStiffnessModifier;
   public carscript car;
   public mainscript.kerekagyTypes secondaryKerekagyType;
   public WheelCollider W;
   public WheelCollider W2;
   public Transform T;
   public partslotscript slot;
   WheelFrictionCurve w1;
   WheelFrictionCurve w2;
   public bool keepUpright;
   public Transform keepUprightParent;
   public Vector3 keepUprightTAxis;
   public Vector3 keepUprightPAxis;
   
   float lastwradius;
   Vector3 forward;
   Quaternion Q;
   Vector3 V;

   /// <summary>
   /// The radius comes from the mounted wheel part's data first, then from the car's hub table
   /// entry, then from secondaryKerekagyType. WheelSize picks mass and friction in the same order.
   /// </summary>
   public float GetRadius()
   {
      if (slot != null && slot.part != null && slot.part.p.wheel != null)
      {
         return slot.part.p.wheel.data.GetFloat("radius");
      }
      else if (car != null)
      {
         return mainscript.s.kerekagyProperties[(int)car.kerekagyType].radius;
      }
      else
      {
         return mainscript.s.kerekagyProperties[(int)secondaryKerekagyType].radius;
      }
   }
   
   public void WheelSize()
   {
      W.radius = GetRadius();
      if (slot != null && slot.part != null && slot.part.p.wheel != null)
      {
         W.mass = slot.part.p.wheel.data.GetFloat("mass");
         // A wheel part that reports zero mass is given 20 instead.
         if (W.mass == 0f)
         {
            W.mass = 20;
         }
         // WheelFrictionCurve is a struct, so each curve is copied, edited, and assigned back to
         // the collider.
         w1 = W.forwardFriction;
         w2 = W.sidewaysFriction;
         w1.stiffness = slot.part.p.wheel.data.GetFloat("s1");
         // A zero modifier leaves side stiffness unscaled. For example, s2 1.5 with modifier 0.8
         // gives 1.2.
         if (sideStiffnessModifier != 0)
         {
            w2.stiffness = slot.part.p.wheel.data.GetFloat("s2") * sideStiffnessModifier;
         }
         else
         {
            w2.stiffness = slot.part.p.wheel.data.GetFloat("s2");
         }
         
         W.forwardFriction = w1;
         W.sidewaysFriction = w2;
      }
      else if (car != null)
      {
         W.mass = mainscript.s.kerekagyProperties[(int)car.kerekagyType].mass;
         w1 = W.forwardFriction;
         w2 = W.sidewaysFriction;
         w1.stiffness = mainscript.s.kerekagyProperties[(int)car.kerekagyType].slip1;
         w2.stiffness = mainscript.s.kerekagyProperties[(int)car.kerekagyType].slip2;
         W.forwardFriction = w1;
         W.sidewaysFriction = w2;
      }
      else
      {
         W.mass = mainscript.s.kerekagyProperties[(int)secondaryKerekagyType].mass;
         w1 = W.forwardFriction;
         w2 = W.sidewaysFriction;
         w1.stiffness = mainscript.s.kerekagyProperties[(int)secondaryKerekagyType].slip1;
         w2.stiffness = mainscript.s.kerekagyProperties[(int)secondaryKerekagyType].slip2;
         W.forwardFriction = w1;
         W.sidewaysFriction = w2;
      }
      if (W2 != null)
      {
         W2.radius = W.radius;
         W2.forwardFriction = W.forwardFriction;
         W2.sidewaysFriction = W.sidewaysFriction;
      }

      if (car != null)
      {
         if (lastwradius != W.radius)
         {
            car.UpdWheelLockSize();
         }
      }
      lastwradius = W.radius;
   }

   void Update()
   {
      Graphics();
      WheelSize();
   }

   public void Graphics()
   {
      // Poses are read only while the cursor is locked and the collider is enabled. Otherwise T
      // keeps its last placement.
      if (mainscript.s.crsrLocked && W.enabled)
      {
         W.GetWorldPose(out V, out Q);
         if (W2 != null)
         {
            Quaternion Q2;
            Vector3 V2;
            W2.GetWorldPose(out V2, out Q2);
            // This is the midpoint of both colliders: (0,0,0) and (2,0,0) give (1,0,0).
            V = (V + V2) * 0.5f;
         }
         if (T != null)
         {
            T.position = V;
            if (keepUpright)
            {
               forward = (Q * Vector3.forward);
               // T is pointed along the parent's keepUprightPAxis. It is then rolled about
               // keepUprightTAxis to match the collider's spin, and finally turned by the steer
               // angle about the root's up axis.
               T.rotation = Quaternion.LookRotation(keepUprightParent.TransformDirection(keepUprightPAxis)) * Quaternion.FromToRotation(Vector3.forward, keepUprightTAxis);
               T.Rotate(keepUprightTAxis, -Vector3.SignedAngle(forward, T.forward, T.TransformDirection(keepUprightTAxis)), Space.Self);
               T.Rotate(transform.root.up, W.steerAngle, Space.World);
            }
            else
            {
               T.rotation = Q;
            }
         }
      }
   }
}
