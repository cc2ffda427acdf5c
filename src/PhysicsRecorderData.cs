/*
 * Serializable data holders: one pairs a watched Transform with its parent, relative path and
 * index; the others store position, rotation and scale for each frame with its number and time.
 */
using UnityEngine;

[System.Serializable]
public class WatchingTransform
{
    public Transform thisTransform;
    public Transform parentTransform;
    public string relativePath;
    public int index;
}
[System.Serializable]
public class TransformProp
{
    public Vector3 position;
    public Quaternion rotation;
    public Vector3 scale;
    public string relativePath;
}

[System.Serializable]
public class FrameProp
{
    public int frameNumber;
    public float time;
    public int transformIndex;
    public TransformProp transformProp;
    public Transform transformObject;
}
