/*
 * In Awake, looks up an active GameObject named windZoneSceneRef and gives its WindZone to the
 * vegetation system. If no such object is found, the wind zone is set to null.
 */
using System.Runtime.CompilerServices;
using AwesomeTechnologies;
using AwesomeTechnologies.VegetationSystem;
using UnityEngine;

public class LinkDynamicVegetationRefs : MonoBehaviour
{
    public VegetationSystemPro vegetationSystem;
    public string windZoneSceneRef;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Awake()
    {
        vegetationSystem.GlobalWindZone = GameObject.Find(windZoneSceneRef)?.GetComponent<WindZone>();
    }
}
