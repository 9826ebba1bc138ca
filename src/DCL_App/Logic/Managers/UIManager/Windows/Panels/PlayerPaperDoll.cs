/*
 * Shows the player's own character model on a render stage as a paper doll. ShowPaperDoll takes
 * the spawned player, adds or reuses its RagdollController, moves it onto the stage layer and
 * places it at playerStage. HidePaperDoll and RemovePaperDoll put it back on the player layer.
 * While a doll is shown, Update keeps its animator on and steps each dynamic bone using unscaled
 * frame time. ChangePaperDollOutfit loads four outfit parts and rebuilds the doll when the gloves
 * swap reports completion.
 */
using TalneRex.Manager;
using UnityEngine;


namespace TalneRex.UI
{
    public class PlayerPaperDoll : MonoBehaviour
    {
        public Transform playerStage;
        public RuntimeAnimatorController animatorController;

        public RagdollController _playerRagdoll;
        public Animator _ragdollAnimator;

        public DynamicBone[] _allDynamicBones;

        public void Update()
        {
            if (_playerRagdoll == null)
                return;
            
            _ragdollAnimator.enabled = true;

            // DynamicBone's shared delta time is set to Time.unscaledDeltaTime, which ignores
            // Time.timeScale, before each bone calls ElapseRealTime.
            DynamicBone.TimeVariables.deltaTime = Time.unscaledDeltaTime;
            for (var _i = 0; _i < _allDynamicBones.Length; _i ++)
            {
                _allDynamicBones[_i].ElapseRealTime();
            }
        }

        /// <summary>
        /// Does nothing while a doll is already shown; HidePaperDoll or RemovePaperDoll must clear
        /// it first.
        /// </summary>
        public void ShowPaperDoll()
        {
            if (_playerRagdoll != null)
                return;
            _playerRagdoll = GameManager.Instance.SpawnManager.GetPlayer().GetOrAddComponent<RagdollController>();
            _ragdollAnimator = _playerRagdoll.playerAnimator;
            _ragdollAnimator.enabled = true;

            var _oldLayer = playerStage.gameObject;
            _playerRagdoll.SetLayerRecursively(playerStage.gameObject, GameManager.Instance.layersController.renderStageLayerIndex);
            
            _playerRagdoll.transform.position = playerStage.position;
            // Only the stage's yaw is copied, so the model stands upright however the stage is
            // tilted.
            _playerRagdoll.transform.rotation = Quaternion.Euler( new Vector3(0f, playerStage.rotation.eulerAngles.y, 0f));

            _playerRagdoll.SetLayerRecursively(_oldLayer, GameManager.Instance.layersController.renderStageLayerIndex);

        }
        
        /// <summary>
        /// Turns the animator off, returns the model to the player layer and passes the player's
        /// Animator to UpdateTransforms before dropping the reference.
        /// </summary>
        public void HidePaperDoll()
        {
            if (_playerRagdoll == null)
                return;

            if (_ragdollAnimator != null)
            {
                _ragdollAnimator.enabled = false; 
                _ragdollAnimator = null;
            }
            _playerRagdoll.SetLayerRecursively(GameManager.Instance.layersController.LayerIndex(Layers.player));
            _playerRagdoll.UpdateTransforms(GameManager.Instance.SpawnManager.GetPlayer().GetComponent<Animator>());
            _playerRagdoll = null;
        }
        
        /// <summary>
        /// Like HidePaperDoll, but it leaves the animator enabled and skips UpdateTransforms.
        /// </summary>
        public void RemovePaperDoll()
        {
            if (_playerRagdoll == null)
                return;
            _playerRagdoll.SetLayerRecursively(GameManager.Instance.layersController.LayerIndex(Layers.player));

            _ragdollAnimator = null;
            _playerRagdoll = null;
        }
        
        /// <summary>
        /// The four loads run independently and may finish in any order; only the gloves callback
        /// rebuilds the doll.
        /// </summary>
        public void ChangePaperDollOutfit(string inBodyResourcesPath, string inGlovesResourcesPath, string inBootsResourcesPath, string inBagResourcesPath)
        {
            AddressableAssets.AddressableLoadAsset(inBodyResourcesPath, OnBodyLoaded);
            AddressableAssets.AddressableLoadAsset(inGlovesResourcesPath, OnGlovesLoaded);
            AddressableAssets.AddressableLoadAsset(inBootsResourcesPath, OnBootsLoaded);
            AddressableAssets.AddressableLoadAsset(inBagResourcesPath, OnBagLoaded);


            void OnBodyLoaded(AddressableCount<GameObject> inAddressableCount)
            {
                GameManager.Instance.SpawnManager.SwapBody(inAddressableCount);
            }

            void OnGlovesLoaded(AddressableCount<GameObject> inAddressableCount)
            {
                // _allDone belongs to this one gloves load. The first completion just shows the
                // doll; any later completion removes it first so that ShowPaperDoll, which returns
                // early while a doll exists, can run again.
                bool _allDone = false;
                GameManager.Instance.SpawnManager.SwapClothModel(inAddressableCount, ClothModelSwap.ClothModelNames.m_Gloves, OnAllLoaded);      
    
                void OnAllLoaded()
                {
                    if (_allDone)
                        RemovePaperDoll();
                    _allDone = true;
                    
                    ShowPaperDoll();
                    
                    // The controller is cleared around SetTrigger and then set to
                    // animatorController, so the doll always ends up on this panel's controller.
                    _ragdollAnimator.runtimeAnimatorController = null;
                    _ragdollAnimator.SetTrigger("Idle");
                    _ragdollAnimator.runtimeAnimatorController = animatorController;
                }
            }

            void OnBootsLoaded(AddressableCount<GameObject> inAddressableCount)
            {
                GameManager.Instance.SpawnManager.SwapClothModel(inAddressableCount, ClothModelSwap.ClothModelNames.m_Boots);
            }

            void OnBagLoaded(AddressableCount<GameObject> inAddressableCount)
            {
                GameManager.Instance.SpawnManager.SwapClothModel(inAddressableCount, ClothModelSwap.ClothModelNames.m_Backpack);
            }
        }
    }
}
