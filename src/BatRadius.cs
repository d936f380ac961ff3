using UnityEngine;

/// <summary>
/// Turns the ball's depth within the collider's Z span into a bat type.
/// </summary>
public class BatRadius : MonoBehaviour
{
    public BatThreshold[] BatThresholds;
    public Transform Ball;
    public BoxCollider Col;
    public float MinZ; // Bottom of the BatRadius
    public float MaxZ; // Top of the BatRadius

    [System.Serializable]
    public class BatThreshold
    {
        public float PercentageMin;
        public float PercentageMax;
        public int BatType;
    }

    private void Start()
    {
        // Computed once, using Col.size along Z centred on transform.position.
        MinZ = transform.position.z - (Col.size.z / 2);
        MaxZ = transform.position.z + (Col.size.z / 2);
    }

    public int GetBatType()
    {
        // Check if the baseball is already inside the Raycast Collider.
        // If the baseball is inside, the player was too late to hit it.
        if (Ball.position.z < MaxZ)
        {
            // The ball is closer to the player than MaxZ
            float Perc = Mathf.InverseLerp(MaxZ, MinZ, Ball.position.z);
            // A Perc outside every threshold range makes GetBatThreshold return null, and this
            // line then throws.
            return GetBatThreshold(Perc).BatType;
        }
        // 0 means a miss.
        return 0;
    }

    public BatThreshold GetBatThreshold(float Perc)
    {
        foreach(BatThreshold Thres in BatThresholds)
        {
            // Both bounds are inclusive, and where ranges overlap the first match in array order
            // wins.
            if (Perc >= Thres.PercentageMin && Perc <= Thres.PercentageMax)
                return Thres;
        }
        return null;
    }
}
