/*
 * Bends a chain of joint transforms into a curve from startPoint to endPoint that is pulled toward
 * a handle. It runs in edit mode as well as play mode. Start collects the chain by walking up the
 * parents from endJoint to startJoint. Update builds target positions as two straight runs that
 * meet near the handle and smooths them. It then moves each joint toward its target and turns it
 * to face the next one.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class NoodleScript : MonoBehaviour
{
    public Transform startJoint;
    public Transform endJoint;
    public Transform startPoint;
    public Transform endPoint;
    public Transform handle;
    [Range(0, 1)]
    public float bendFactor = 0.5f;

    List<Transform> joints = new List<Transform>();

    // Start is called before the first frame update
    void Start()
    {
        if (startJoint != null && endJoint != null)
        {
            Transform t = endJoint;
            // If startJoint is not an ancestor of endJoint, the walk stops at the root and
            // startJoint is still put at the front.
            while (t.parent != null && t != startJoint)
            {
                joints.Insert(0, t);
                t = t.parent;
            }
            joints.Insert(0, startJoint);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (startPoint == null || endPoint == null || handle == null) return;
        transform.position = startPoint.position;
        // With fewer than three joints only this object's position is updated.
        if (joints.Count < 3) return;
        Vector3[] jointPos = new Vector3[joints.Count];
        // The middle index: with 7 joints, handleJoint is 3.
        int handleJoint = Mathf.FloorToInt(joints.Count / 2);

        jointPos[0] = startPoint.position;
        jointPos[jointPos.Length - 1] = endPoint.position;

        // Each step covers bendFactor of the way to the handle, split over handleJoint steps. With
        // bendFactor 0.5, joint handleJoint lands halfway from the start to the handle.
        Vector3 q = (handle.position - jointPos[0]) * bendFactor / handleJoint;
        for(int i = 1; i <= handleJoint; ++i)
        {
            jointPos[i] = jointPos[0] + q * i;
        }

        // The back run mirrors this from the end. With 7 joints, joints 5 and 4 step from the end
        // toward the handle, using a divisor of 3.
        q = (handle.position - jointPos[jointPos.Length - 1]) * bendFactor / (jointPos.Length - 1 - handleJoint);
        int relativeJoint = 1;
        for (int i = jointPos.Length-2; i > handleJoint; --i)
        {
            jointPos[i] = jointPos[jointPos.Length - 1] + q * relativeJoint;
            ++relativeJoint;
        }

        // The smoothing passes work outward from the middle. Each joint averages its neighbours
        // and uses values already smoothed on the middle side, which softens the corner at the
        // handle.
        jointPos[handleJoint] = (jointPos[handleJoint] + jointPos[handleJoint + 1]) / 2;
        for (int i = handleJoint - 1; i > 0; --i)
        {
            jointPos[i] = (jointPos[i - 1] + jointPos[i + 1]) / 2;
        }
        for (int i = handleJoint + 1; i < jointPos.Length - 1; ++i)
        {
            jointPos[i] = (jointPos[i - 1] + jointPos[i + 1]) / 2;
        }
        for (int i = 0; i < joints.Count; ++i)
        {
            // Joints move at most 10 units per second, so large jumps catch up over several
            // frames.
            joints[i].position = Vector3.MoveTowards(joints[i].position, jointPos[i], Time.deltaTime * 10f);
            if (i < joints.Count-1)
            {
                joints[i].rotation = Quaternion.identity;
                // Each joint's up axis is aimed at the next joint's target, not at where that
                // joint is now.
                float ang = Vector2.SignedAngle(joints[i].up, jointPos[i + 1] - jointPos[i]);
                joints[i].Rotate(Vector3.forward, ang);
            }
            else
            {
                // The last joint has no next point, so it copies the previous joint's rotation.
                joints[i].rotation = joints[i - 1].rotation;
            }
        }
    }
}
