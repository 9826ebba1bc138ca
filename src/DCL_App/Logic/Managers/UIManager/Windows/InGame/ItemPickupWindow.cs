/*
 * Shows a prompt bubble above the focused interactable, with an icon, a background bubble and an
 * action button. FocusOnItem picks a reference-counted icon asset, and the asset's load callback
 * fills in the icon and the bubble. CanInteract and CantInteractShake play one-shot feedback
 * tweens. Update then counter-rotates the bubble by the camera's yaw, scales it to the camera zoom
 * and starts or stops the button pulse. The pulse only starts while no one-shot tween is held in
 * _scaleUpTweener.
 */
using TalneRex.Data;
using TalneRex.InputSystem;
using TalneRex.Manager;
using TalneRex.Objects;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace TalneRex.UI
{ 
    public class ItemPickupWindow : UIWindow
    {
        public float canvasCameraOrthoSize;
        public float heightOffset;
        public float sideOffset;
        public float promptFadeTime;
        public Image iconImage;
        [Tooltip("The backfround bubble icon")]
        public Image bubbleIcon;
        [Tooltip("what's the prompt color we want to show when we can interact the tiem")]
        public Color normalColor;
        [Tooltip("what's the prompt color we want to show when we can not interact the tiem")]
        public Color notInteractableColor;
        [Tooltip("What's the sprite we are using for the pickup backfround bubble")]
        public Sprite pickupBubble;
        [Tooltip("What's the sprite we are using for the need item backfround bubble")]
        public Sprite needItemBubble;
        public Ease pickupScaleUpEase;
        public float pickupScaleUpTime;
        /// <summary>
        /// Holds whichever one-shot tween is running, either the scale pop or the shake; each
        /// clears it when it completes, so null means neither is playing.
        /// </summary>
        public Tweener _scaleUpTweener;
        public Vector3 fullScale;
        public float punchDuration;
        public Ease punchEase;
        public Vector2 punchStrength;
        public int punchVibration;
        public float punchElasticity;
        public Color buttonNormalColor;
        public float buttonColorTweenTime;
        public Vector3 buttonOffScale;
        public Vector3 buttonOnScale;
        public ActionPromptIcon _interactPromptButton;
        public Tweener _buttonScaleTweener;

        public RectTransform rectTransform;
        public AddressableCount<Sprite> _currentIcon;
        public IInteractable _currentHighlighted;
        public InteractType _currentInteractType;
        public float _fadeAlpha;
        public bool _canInteract;

        public override void Awake()
        {
            base.Awake();
            rectTransform= GetComponent<RectTransform>();
            _interactPromptButton = GetComponentInChildren<ActionPromptIcon>();
        }

        public void FocusOnItem(IInteractable interactableItem, string inNotInteractReason)
        {
            _currentHighlighted = interactableItem;
            _currentInteractType = interactableItem.PickupType;

            // Every type other than PickUpItem shows the current roster member's outfit icon.
            var _usingIcon = GameData.Instance.RosterCurrentMember.customOutfit.icon;

            if (_currentInteractType == InteractType.PickUpItem)
                _usingIcon = ((PickUp) _currentHighlighted).uiPickUpIcon.Sprite;

            // The image is blanked and the old handle released first, so nothing from the previous
            // focus stays on screen while the new sprite loads.
            iconImage.sprite = null;
            if (_currentIcon != null)
                _currentIcon.ReleaseAsset();

            _currentIcon = _usingIcon;

            // A sprite that is already loaded is applied at once; Retain still registers the same
            // handler for its load callback.
            if (_usingIcon.Sprite != null)
                OnPickUpSpriteLoaded(_usingIcon);

            _usingIcon.Retain(OnPickUpSpriteLoaded);
        }

        public void OnPickUpSpriteLoaded(AddressableCount<Sprite> inAddressableCount)
        {
            Sprite _spr = inAddressableCount;

            // Drops callbacks whose argument doesn't match the current icon's Value, so a slow
            // load from an earlier focus cannot replace the newer icon.
            if (inAddressableCount != _currentIcon.Value)
                return;

            iconImage.sprite = _spr;

            // Interaction types not listed here keep whatever bubble sprite they had before.
            switch (_currentInteractType)
            {
                case InteractType.PickUpItem:
                case InteractType.PickUpMemory:
                    bubbleIcon.sprite = pickupBubble;
                    break;

                case InteractType.ButtonPanel:
                    bubbleIcon.sprite = needItemBubble;
                    break;
            }
        }

        public void CantInteractShake()
        {
            if (_scaleUpTweener != null)
                return;
            if (_buttonScaleTweener != null)
            {
                _buttonScaleTweener.Kill();
                _buttonScaleTweener = null;
            }

            // Returns early while another one-shot tween runs, and kills the button pulse so
            // Update can restart it later. With fullScale (1,1,1) it grows to 1.25 over
            // pickupScaleUpTime, then yoyos back over the same time.
            _scaleUpTweener = 
                transform.DOScale(fullScale + fullScale * 0.25f, pickupScaleUpTime)
                    .SetLoops(2, LoopType.Yoyo)
                    .SetEase(pickupScaleUpEase);
            _scaleUpTweener.OnComplete(() => _scaleUpTweener = null);
        }

        public void CanInteract(bool inCanInteract, string inReasonNot)
        {
            _canInteract = inCanInteract;


            if (_canInteract)
            {
                // The shake goes into the shared tween slot, so Update holds off the button pulse
                // until it completes or is killed; nothing plays when inCanInteract is false.
                _scaleUpTweener = transform.DOShakePosition
                        (
                            punchDuration, 
                            punchStrength, 
                            punchVibration, 
                            punchElasticity, 
                            true, 
                            true
                        )
                        .SetEase(punchEase)
                        .OnComplete(()=>_scaleUpTweener = null)
                        .OnKill(()=>_scaleUpTweener = null);
            }
        }

        public virtual void Update()
        {
            if(_currentHighlighted == null)
                return;
            rectTransform.localRotation = 
                Quaternion.Euler(0, -GameManager.Instance.gameCamera.transform.rotation.eulerAngles.y, 0);
            // Scale follows camera zoom: an orthographic size of 10 against a
            // canvasCameraOrthoSize of 5 gives 2 × fullScale.
            var _dist = GameManager.Instance.gameCamera.Camera.orthographicSize/ canvasCameraOrthoSize;
            transform.localPosition = (Vector3.up * heightOffset 
                                        + GameManager.Instance.gameCamera.transform.right * sideOffset);
      
            transform.localScale = _dist * fullScale;
            // Multiplying by _fadeAlpha scales all four colour channels, so 0.5 gives half-bright
            // grey at half opacity and 0 hides the icon.
            iconImage.color = _fadeAlpha * Color.white;
            if (_canInteract)
            {
                _interactPromptButton.PromptText = _currentHighlighted.ActionText.Render(_currentHighlighted.ContextOverride);

                if (_buttonScaleTweener == null && _scaleUpTweener == null)
                {
                    // Starts an endless linear yoyo between the button's current scale and
                    // buttonOnScale, 0.45 seconds per leg, only once both tween slots are empty.
                    _buttonScaleTweener = _interactPromptButton.ActionGraphic.transform.DOScale(buttonOnScale, 0.45f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
                }
            }
            else
            {
                _interactPromptButton.PromptText = null;
                // The button is reset to buttonOffScale only when a pulse was actually running.
                if (_buttonScaleTweener != null)
                {
                    _buttonScaleTweener.Kill();
                    _buttonScaleTweener = null;

                    _interactPromptButton.ActionGraphic.transform.localScale = buttonOffScale;
                }
            }
        }
    }
}
