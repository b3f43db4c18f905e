/*
 * Scores the finished cake by checking every parking zone in its three layers. ComputeScoreVR adds
 * the three layer totals, and each total comes from ComputeLayerScore. A zone scores only when it
 * holds a slice. Reset fills the zone lists from fixed child paths, so it must run before any
 * scoring.
 */
using System.Collections.Generic;
using UnityEngine;

public class Cake : MonoBehaviour
{
    [Header("Scoring System (Double for Perfect)")]
    [SerializeField] private int _bottomScorePerSlice = 50;
    [SerializeField] private int _middleScorePerSlice = 100;
    [SerializeField] private int _topScorePerSlice = 150;

    [Header("Parking Zones")]
    [SerializeField] private List<ParkingZone> _bottomParkingZones = new List<ParkingZone>();
    [SerializeField] private List<ParkingZone> _middleParkingZones = new List<ParkingZone>();
    [SerializeField] private List<ParkingZone> _topParkingZones = new List<ParkingZone>();

    /// <summary>
    /// The result is the sum of the bottom, middle and top layer totals, with each layer using its
    /// own per-slice value.
    /// </summary>
    public int ComputeScoreVR()
    {
        var score = 0;
        
        score += ComputeLayerScore(_bottomParkingZones, "cakeBottom", _bottomScorePerSlice);
        score += ComputeLayerScore(_middleParkingZones, "cakeMiddle", _middleScorePerSlice);
        score += ComputeLayerScore(_topParkingZones, "cakeTop", _topScorePerSlice);

        return score;
    }

    private static int ComputeLayerScore(List<ParkingZone> parkingZones, string cakeLayerBeginsWith, int scorePerSlice)
    {
        var score = 0;
        foreach (var parkingZone in parkingZones)
        {
            var parkedObject = parkingZone.currentParked;
            if(!parkedObject)
                continue;
            
            // Any parked slice earns the layer's value once, and a name matching the layer earns
            // it a second time. For example, a middle zone holding "cakeMiddle_2" gives 100 + 100
            // = 200, while one holding "cakeTop_1" gives only 100.
            score += scorePerSlice;
            if(parkedObject.name.StartsWith(cakeLayerBeginsWith))
                score += scorePerSlice;
        }

        return score;
    }

    private void Reset()
    {
        _bottomParkingZones.Clear();
        // GetComponentsInChildren appends to the list, so the list is cleared first to avoid
        // duplicate zones. Find returns null if the path is missing, which makes this call throw.
        transform.Find("MDL_cake_parkingZones/cake/cakeBottom").GetComponentsInChildren(_bottomParkingZones);
        
        _middleParkingZones.Clear();
        transform.Find("MDL_cake_parkingZones/cake/cakeMiddle").GetComponentsInChildren(_middleParkingZones);
        
        _topParkingZones.Clear();
        transform.Find("MDL_cake_parkingZones/cake/cakeTop").GetComponentsInChildren(_topParkingZones);
    }
}
