/*
 * Each frame, copies the tracked pose of the chosen XR node onto this transform, and leaves it
 * unchanged while the device is not tracked.
 */
using UnityEngine;
using UnityEngine.XR;

public class FollowXrNode : MonoBehaviour
{
    [SerializeField] private XRNode _xrNode;

    // Update is called once per frame
    private void Update()
    {
        var inputDevice = InputDevices.GetDeviceAtXRNode(_xrNode);

        var tracked = false;
        // Both failure to read the value and an untracked device skip the frame, so the object
        // holds its last known pose.
        if (!inputDevice.TryGetFeatureValue(CommonUsages.isTracked, out tracked) || !tracked)
            return;

        if (inputDevice.TryGetFeatureValue(CommonUsages.devicePosition, out var position))
            transform.position = position;

        if (inputDevice.TryGetFeatureValue(CommonUsages.deviceRotation, out var rotation))
            transform.rotation = rotation;
    }
}
