/*
 * Looks up named layers once, when the class is first used, and combines them into bit masks for
 * physics queries and layer checks. It also holds tag names as string constants. The masks use
 * fields declared above them, which works because static initializers run in the order they are
 * written. The Is…Layer helpers test whether a layer's bit is already part of a mask.
 */
using UnityEngine;

public class LayersAndTags {
	/// <summary>
	/// NameToLayer returns -1 for a name not defined in the project's layers. Shifted into a mask,
	/// 1 &lt;&lt; -1 becomes 1 &lt;&lt; 31 in C#, since shift counts are taken modulo 32.
	/// </summary>
	public static readonly int DefaultLayer = LayerMask.NameToLayer ("Default");
	public static readonly int FXLayer = LayerMask.NameToLayer ("FX");
	public static readonly int CameraLayer = LayerMask.NameToLayer ("Camera");
	public static readonly int ActorLayer = LayerMask.NameToLayer ("Actor");
	public static readonly int EnemyControllerLayer = LayerMask.NameToLayer ("EnemyController");
	public static readonly int PlayerControllerLayer = LayerMask.NameToLayer ("PlayerController");
	public static readonly int IgnoreRaycastLayer = LayerMask.NameToLayer ("Ignore Raycast");
	public static readonly int UILayer = LayerMask.NameToLayer ("UI");
	public static readonly int ItemLayer = LayerMask.NameToLayer ("Item");
	public static readonly int InteractableLayer = LayerMask.NameToLayer ("Interactable");
	public static readonly int GroundLayer = LayerMask.NameToLayer ("Ground");
    public static readonly int ClimbLayer = LayerMask.NameToLayer ("Climb");
	public static readonly int TriggerLayer = LayerMask.NameToLayer ("Trigger");
	public static readonly int ProjectileLayer = LayerMask.NameToLayer ("Projectile");
	public static readonly int EnemyLayer = LayerMask.NameToLayer ("Enemy");
	public static readonly int DestructibleLayer = LayerMask.NameToLayer ("Destructible");
	public static readonly int DebrisLayer = LayerMask.NameToLayer ("Debris");
	public static readonly int RagdollLayer = LayerMask.NameToLayer ("Ragdoll");
	public static readonly int WaterLayer = LayerMask.NameToLayer ("Water");
	public static readonly int TransparentFXLayer = LayerMask.NameToLayer ("TransparentFX");
	public static readonly int CameraBlockingLayer = LayerMask.NameToLayer ("CameraBlocking");
	public static readonly int ShieldLayer = LayerMask.NameToLayer ("Shield");
	public static readonly int TreeLayer = LayerMask.NameToLayer ("Tree");
	/// <summary>
	/// Bit i set means layer i is included. For example, if Item were layer 9 and PlayerController
	/// layer 10, the mask would be 512 | 1024 = 1536.
	/// </summary>
	public static readonly int VisualOnlyItemMask = (1 << LayersAndTags.ItemLayer) | (1 << LayersAndTags.PlayerControllerLayer);
	public static readonly int TestClimbLayerMask = (1 << LayersAndTags.ClimbLayer) | (1 << LayersAndTags.FXLayer) | (1 << LayersAndTags.ShieldLayer) | (1 << LayersAndTags.GroundLayer) | (1 << LayersAndTags.WaterLayer);
	/// <summary>
	/// Contains every layer of the climb test mask, and adds the item, ragdoll, interactable,
	/// destructible and projectile layers.
	/// </summary>
	public static readonly int TestGroundedLayerMask = (1 << LayersAndTags.ClimbLayer) | (1 << LayersAndTags.FXLayer) | (1 << LayersAndTags.ShieldLayer) | (1 << LayersAndTags.GroundLayer) | (1 << LayersAndTags.WaterLayer) | (1 << LayersAndTags.ItemLayer) | (1 << LayersAndTags.RagdollLayer) | (1 << LayersAndTags.InteractableLayer) | (1 << LayersAndTags.DestructibleLayer) | (1 << LayersAndTags.ProjectileLayer);
    /// <summary>
    /// Hands hold only climb and tree layers; the foot mask below also accepts ground.
    /// </summary>
    public static readonly int HandClimbLayerMask = (1 << LayersAndTags.ClimbLayer) | (1 << LayersAndTags.TreeLayer);
    public static readonly int FootClimbLayerMask = (1 << LayersAndTags.ClimbLayer) | (1 << LayersAndTags.TreeLayer) | (1 << LayersAndTags.GroundLayer);
    public static readonly int FireReceiverMask = (1 << LayersAndTags.DestructibleLayer) |(1 << LayersAndTags.EnemyLayer);

	/// <summary>
	/// OR-ing in the layer's bit leaves the mask unchanged only when that bit is already set. With
	/// mask 1536, layer 9 gives 1536 (true) and layer 3 gives 1544 (false).
	/// </summary>
	public static bool IsHandClimbLayer(int inLayer){
		return (HandClimbLayerMask == (HandClimbLayerMask | (1 << inLayer)));
	}

    public static bool IsFootClimbLayer(int inLayer){
		return (FootClimbLayerMask == (FootClimbLayerMask | (1 << inLayer)));
	}

	public static bool IsVisualOnlyItemLayer(int inLayer){
		return (VisualOnlyItemMask == (VisualOnlyItemMask | (1 << inLayer)));
	}

	/// <summary>
	/// Being const, these strings are compiled into each place that uses them, so a change takes
	/// effect only when that code is rebuilt.
	/// </summary>
	public const string TriggerByArrowTag = "TriggerByArrow";
	public const string RagdollTag = "Ragdoll";
	public const string PlayerTag = "Player";
	public const string ProjectileTag = "Projectile";
	public const string DeepSnowTag = "DeepSnow";

    public const string EnemyTag = "Enemy";
	public const string RockTag = "Rock";
	public const string WoodTag = "Wood";
	public const string IceTag = "Ice";
    public const string MetalTag = "Metal";

    public const string DynamicEnemyPieceMetalTag = "DynamicEnemyPieceMetal";

    public const string GrapplingHookSpotTag = "GrapplingHookSpot";
    public const string EnergyMetal = "EnergyMetal";
    public const string DynamicEnemyPieceTag = "DynamicEnemyPiece";

}
