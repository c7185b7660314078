/*
 * Moves a door between two reference transforms in FixedUpdate. state steps toward a target at
 * speed per second, and the door's position and rotation are interpolated by state.
 */
using UnityEngine;

public class door_move : MonoBehaviour
{
    public float input;
    public float state;
    public float speed;
    public Transform t0, t1;
    public Transform door;
    public bool isMoving;

    private void FixedUpdate() {
        isMoving = false;
        if(input != state){
            Move(Time.fixedDeltaTime);
        }
    }
    public void Move(float _t){
        isMoving = true;
        // input in -1..1 maps to a target in 0..1, so input 0 gives 0.5 and input 1 gives 1.
        state = Mathf.MoveTowards(state, Mathf.Lerp(0, 1, Mathf.InverseLerp(-1, 1, input)), speed * _t);
        Refresh();
    }
    public void Refresh(){
        door.position = Vector3.Lerp(t0.position, t1.position, state);
        door.rotation = Quaternion.Lerp(t0.rotation, t1.rotation, state);
    }
}
