/*
 * Keeps a NeoFur component registered with the NeoFur manager only while this object is enabled,
 * and records the fur's starting shell count for other code to read. The count comes from the
 * assigned asset when one is set, otherwise from the NeoFur component on this object.
 */
using UnityEngine;

public class RegisterNeoFur : MonoBehaviour
{
    public NeoFurUnityPlugin.NeoFurAsset neoFurAsset;
    public bool assignCamera;
    public WeatherManager _weatherManager;
    public int _startNeoFurShellCount;
    public int StartNeoFurShellCount
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return _startNeoFurShellCount;
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Awake()
    {
        if (neoFurAsset == null)
            _startNeoFurShellCount = GetComponent<NeoFurUnityPlugin.NeoFur>().shellCount;
        else
            _startNeoFurShellCount = neoFurAsset.shellCount;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void OnEnable()
    {
        var n = GetComponent<NeoFurUnityPlugin.NeoFur>();
        NeoFurUnityPlugin.NeoFur.Manager.RegisterAwake(n);
        // With assignCamera set, the fur is pointed at Camera.main on each enable.
        if (assignCamera && n != null)
            n.camera = Camera.main;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void OnDisable()
    {

        var n = GetComponent<NeoFurUnityPlugin.NeoFur>();
        // Unregisters only when a NeoFur component exists, pairing with the registration in
        // OnEnable.
        if (n != null)
            NeoFurUnityPlugin.NeoFur.Manager.UnregisterDestroy(n);
    }

}
