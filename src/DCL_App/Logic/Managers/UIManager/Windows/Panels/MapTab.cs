/*
 * Drives the in-game map panel: it places markers by scaling world coordinates into map UI
 * coordinates, shows or hides them by whether the player and each marker are in the cave area, and
 * animates the map between normal and enlarged states. Open and Close set CurrentMap to a
 * transitional status, and Update advances _mapEnlargeLerp each frame until the status settles on
 * Enlarge or Normal. The CurrentMap setter toggles UINavigation's DisableSetLast and the note
 * objects as the status changes. Markers are taken from the _recyleIcons pool in Populate, get
 * sprites from addressable loads, and return to the pool when UpdateAllImages finds their image
 * destroyed. Opening and closing both start RevealMapSection, which fades a copied material's
 * colors and swaps in a mask texture when Reveal names one.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using TalneRex.Manager;
using System;
using TalneRex.Data;
using TalneRex.Objects;
using DG.Tweening;
using TalneRex.Tutorial;

namespace TalneRex.UI
{
    public class MapTab : MonoBehaviour
    {
        /// <summary>
        /// Normal and Enlarge are resting states; Enlarging and Normalizing are transitions that
        /// Update steps through, moving _mapEnlargeLerp toward 1 or 0.
        /// </summary>
        public enum MapStatus
        {
            Normal,
            Enlarging,
            Enlarge,
            Normalizing
        }

        /// <summary>
        /// One pooled map marker: the Image that draws it, the RectTransform used for placement and
        /// stored in the saved availableMaps list, and whether it belongs to the cave set used by
        /// UpdateAllImages. The three loaded callbacks are passed to addressable loads and keep the
        /// returned handle in sprite.
        /// </summary>
        public class MapIcon
        {
            public MapTab mapTab;
            public AddressableCount<Sprite> sprite;
            public Image image;
            public RectTransform cacheRectForm;
            public bool insideCave;
            public Color _originalColor;
            public Color OriginalColor => _originalColor;


            /// <summary>
            /// Stores the loaded handle and shows its sprite; the asserts expect the marker to
            /// already have an image and a previous handle.
            /// </summary>
            public void SpriteLoaded(AddressableCount<Sprite> inAddressableCount)
            {
                // Assigning the handle to a Sprite relies on an implicit conversion, the same one
                // used when image.sprite is set from a handle elsewhere in this class.
                Sprite _spr = inAddressableCount;

                Debug.Assert(image != null);
                Debug.Assert(sprite != null);

                sprite = inAddressableCount;
                image.sprite = _spr;
            }

            /// <summary>
            /// Calls Release on the sprite the image currently shows, then stores the new handle
            /// and shows its sprite.
            /// </summary>
            public void RevealSpriteLoaded(AddressableCount<Sprite> inAddressableCount)
            {
                if (image.sprite != null)
                    image.sprite.Release();
                sprite = inAddressableCount;
                
                image.sprite = sprite;
            }

            /// <summary>
            /// A null handle leaves the image without a sprite, so the next UpdateAllImages
            /// disables it and keeps the marker hidden.
            /// </summary>
            public void MissingSpriteLoaded(AddressableCount<Sprite> inAddressableCount)
            {
                if (inAddressableCount == null)
                    return;

                sprite = inAddressableCount;
                image.sprite = sprite;
            }
        }

        /// <summary>
        /// Inspector entry for Open: imageRect is shown only when PlayerPrefs holds prefsKey and
        /// its int equals 1 when trueIsActive is true, or 0 when it is false.
        /// </summary>
        [Serializable]
        public class PrefsCheck
        {
            [Tooltip("Which icon/map we want to turn on/off base on prefs data")]
            public RectTransform imageRect;
            [Tooltip("what's the prefs key we want to use to fetch the value")]
            public string prefsKey;
            [Tooltip("true means Prefs value is true to turn on the icon")]
            public bool trueIsActive;
        }

        /// <summary>
        /// The attribute names MoveIcon, the method that places this marker. Open and Close also
        /// use this marker's Image for the reveal effect.
        /// </summary>
        [InspectorButton("Icon Location", "MoveIcon", 100f, false)]
        public RectTransform icon;

        public Vector2 iconWorldPosition;

        /// <summary>
        /// World-to-map scaling: a world x becomes x / worldSize.x * mapUISize.x, so with
        /// worldSize.x 1000 and mapUISize.x 500, a world x of 200 lands at 100.
        /// </summary>
        [Header("World, UI Ratio")]
        [Tooltip("The actual world size")]
        public Vector2 worldSize;
        [Tooltip("The Map UI size")]
        public Vector2 mapUISize;

        public ScrollRect mapScrollView;
        public RectTransform mapContent;
        [Tooltip("What's the RectTransform for enlarge map")]
        public RectTransform mapScrollEnlargeView;
        /// <summary>
        /// The share of the enlarge transition covered per second. At 2, _mapEnlargeLerp goes from
        /// 0 to 1 in half a second.
        /// </summary>
        [Tooltip("How fast to enlarge the map")]
        public float mapEnlargeSpeed;

        [Header("Prefs Data")]
        public PrefsCheck[] prefsCheck;

        [Header("Icons")]
        [Tooltip("The original icon we use to instantiate")]
        public Image originalIcon;
        [Tooltip("When we recycle the icons, this is the place we put it under")]
        public RectTransform recycleContent;
        [Tooltip("The content to put all visible icon on map")]
        public RectTransform iconContent;
        [Tooltip("Player icon on map")]
        public RectTransform playerIcon;

        public Vector2 nextBossGodrayLocation;
        public GameObject nextBossGodray;

        public float bossIconSizeMultiplier;

        /// <summary>
        /// Only the gradient's two ends are read. RevealMapSection blends from Evaluate(0) to
        /// Evaluate(1) over revealTime seconds.
        /// </summary>
        [Header("Map Reveal")]
        public Gradient revealColor;
        public float revealTime;

        [Header("Map Note Toggling")]
        public float minAmountForToggle;
        public GameObject noteSelectedGameObject;
        public GameObject noteHighlightGameObject;
        public Button[] allNoteButtons;

        /// <summary>
        /// UpdateAllImages measures marker distances from its world position, and Open reads its
        /// local position to set the scroll position.
        /// </summary>
        public RectTransform _mapScrollRect;
        /// <summary>
        /// Pool of unused markers. Populate pops from it and UpdateAllImages pushes markers whose
        /// image was destroyed; only the top entry's image is toggled by UpdateAllImages.
        /// </summary>
        public Stack<MapIcon> _recyleIcons;
        /// <summary>
        /// Markers currently placed; Populate also adds each one's RectTransform to the saved
        /// state's availableMaps.
        /// </summary>
        public List<MapIcon> _mapIcons;
        public List<Button> _buttons;
        public Vector3 _mapNormalPosition;
        public Vector2 _mapNormalSizeDelta;

        /// <summary>
        /// Holds the addressable key of a mask texture for the next RevealMapSection run, which
        /// requests it and sets this back to empty. Setting it to the Aqueducts map name also calls
        /// RevealSaveGame.
        /// </summary>
        public string Reveal
        {
            get => _reveal;
            set
            {
                _reveal = value;
                switch (value)
                {
                    case (nameof(MapName.Aqueducts)):
                        RevealSaveGame();
                        break;
                }
            }
        }

        public string _reveal;

        /// <summary>
        /// Progress of the enlarge transition, which Update keeps within 0 to 1.
        /// </summary>
        public float _mapEnlargeLerp;

        public MapStatus _currentMap;

        /// <summary>
        /// Every set, even to the same value, updates UINavigation.DisableSetLast: true during both
        /// transitions and false in the resting states. Reaching Enlarge also refreshes the note
        /// objects.
        /// </summary>
        public MapStatus CurrentMap
        {
            get => _currentMap;
            set
            {
                _currentMap = value;

                switch (value)
                {
                    case MapStatus.Enlarging:
                        UINavigation.Instance.DisableSetLast = true;
                        break;

                    case MapStatus.Enlarge:
                        UINavigation.Instance.DisableSetLast = false;
                        SetMapNoteActive();
                        break;

                    case MapStatus.Normalizing:
                        UINavigation.Instance.DisableSetLast = true;
                        break;

                    case MapStatus.Normal:
                        UINavigation.Instance.DisableSetLast = false;
                        break;
                }
            }
        }

        public bool _activeLorePrompt;
     
        public void Awake()
        {
            noteSelectedGameObject.SetActive(CurrentMap == MapStatus.Enlarge);
            noteHighlightGameObject.SetActive(CurrentMap != MapStatus.Enlarge);
        }

        // The note selection shows while the map is enlarged, the highlight otherwise.
        public void SetMapNoteActive()
        {
            noteSelectedGameObject.SetActive(CurrentMap == MapStatus.Enlarge);
            noteHighlightGameObject.SetActive(CurrentMap != MapStatus.Enlarge);
        }

        /// <summary>
        /// Move the icon to its map location from its world position
        /// </summary>
        public void MoveIcon()
        {
            // Each axis is scaled separately, so a world y of -50 with worldSize.y 400 and
            // mapUISize.y 800 gives -100; z is always 0.
            icon.localPosition = new Vector3(iconWorldPosition.x / worldSize.x * mapUISize.x, iconWorldPosition.y / worldSize.y * mapUISize.y, 0);
        }
        
        public void MoveMapToPoint(Vector3 inPosition)
        {
        }
        
        /// <summary>
        /// The first pass drops markers whose image was destroyed and counts markers within 12
        /// units of the scroll rect's world position. The second pass sets visibility from that
        /// count and each marker's cave flag. The player counts as in the cave when its world y is
        /// above -2.
        /// </summary>
        public void UpdateAllImages(Transform inPlayer)
        {
            bool _inCave = inPlayer.position.y > -2f;
            int _count = 0;

            for (int _i = 0; _i < _mapIcons.Count; _i ++)
            {
                var _icon = _mapIcons[_i];
                if (_icon.image == null)
                {
                    // A destroyed marker leaves availableMaps and the placed list and returns to
                    // the pool. _i is stepped back because Remove shifts the next marker into this
                    // index.
                    GameManager.Instance.stateMachine.CurrentSavedState.availableMaps.Remove(_icon.cacheRectForm);
                    _mapIcons.Remove(_icon);
                    _recyleIcons.Push(_icon);


                    _i--;
                    continue;
                }

                // A marker with no sprite yet is disabled, and the second pass then hides it.
                _icon.image.enabled = _icon.image.sprite != null;

                var _pos = _mapScrollRect.position -
                          new Vector3(_icon.cacheRectForm.position.x, _icon.cacheRectForm.position.y, 0f);

                // Example: markers at distances 5, 10 and 30 give a _count of 2.
                _count += (_pos.magnitude < 12f) ? 1 : 0;
            }

            // The top pooled marker, if its image still exists, is shown only when the player is
            // in the cave and fewer than two markers are near.
            if (_recyleIcons.Count > 0 && _recyleIcons.Peek().image != null)
                _recyleIcons.Peek().image.gameObject.SetActive( _inCave && _count < 2);

            for (int _i = 0; _i < _mapIcons.Count; _i ++)
            {
                var _icon = _mapIcons[_i];

                var _pos = (_mapScrollRect.position - 
                              new Vector3(_icon.cacheRectForm.position.x, _icon.cacheRectForm.position.y, 0f));

                // A marker is hidden in three cases: it is a cave marker and the player is
                // outside; it is an outside marker while the player is in the cave and two or more
                // markers are near; or its image is disabled.
                if( (_icon.insideCave && !_inCave) || 
                    (!_icon.insideCave && _inCave && _count > 1)||
                    !_icon.image.enabled)
                {
                    _icon.image.gameObject.SetActive(false);
                    continue;

                }

                _icon.image.gameObject.SetActive(true);
            }
        }

        public void Open(Transform inPlayer)
        {
            foreach (var _check in prefsCheck)
            {
                if (_check.imageRect != null && _check.prefsKey != null)
                {
                    // Entries with a missing rect or key are skipped. Each checked rect is rotated
                    // about z by the negative of the player's yaw.
                    _check.imageRect.gameObject.SetActive(PlayerPrefs.HasKey(_check.prefsKey) && 
                                                          PlayerPrefs.GetInt(_check.prefsKey, 0) == Convert.ToInt32(_check.trueIsActive));
                    _check.imageRect.localRotation = 
                        Quaternion.Euler( new Vector3(0f, 0f, -inPlayer.rotation.eulerAngles.y));
                }
            }

            CurrentMap = MapStatus.Enlarging;
            Debug.Log("Open Map");
            _mapNormalPosition = icon.localPosition;
            // The coroutine runs on GameManager instead of this component, so deactivating this
            // object does not stop it.
            GameManager.Instance.StartCoroutine(RevealMapSection(icon.GetComponent<Image>()));

            // Converts the local position into a 0 to 1 scroll position across the enlarged width.
            // Example: mapUISize.x 1000 at scale 2 gives a width of 2000, so a local x of 500
            // gives (500 + 1000) / 2000 = 0.75. The y value is flipped as 1 minus the same ratio,
            // and both axes use the view's x scale.
            _mapScrollRect.GetComponent<ScrollRect>().normalizedPosition =
                new Vector2(Mathf.Clamp01((_mapScrollRect.localPosition.x + (mapUISize.x * mapScrollEnlargeView.localScale.x * 0.5f)) / ((mapUISize.x * mapScrollEnlargeView.localScale.x))),
                1f- Mathf.Clamp01((_mapScrollRect.localPosition.y + (mapUISize.y * mapScrollEnlargeView.localScale.x * 0.5f)) / ((mapUISize.y * mapScrollEnlargeView.localScale.x))));

        }

        /// <summary>
        /// Starts the shrink transition, plays the map sound, reruns the reveal effect, hides the
        /// scrollbars that Update forces visible while enlarged, and centres the map content on the
        /// screen.
        /// </summary>
        public void Close()
        {
            CurrentMap = MapStatus.Normalizing;
            Debug.Log("Close Map");
            SoundManager.Instance.Broadcast(SoundKeys.Play2DSound, SoundKeys.MapOpen);
            GameManager.Instance.StartCoroutine(RevealMapSection(icon.GetComponent<Image>()));
            mapScrollView.verticalScrollbarVisibility = ScrollRect.ScrollbarVisibility.AutoHide;
            mapScrollView.horizontalScrollbarVisibility = ScrollRect.ScrollbarVisibility.AutoHide;
            mapScrollView.verticalScrollbar.gameObject.SetActive(false);
            mapScrollView.horizontalScrollbar.gameObject.SetActive(false);
            mapContent.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
        }

        /// <summary>
        /// Works on a copy of the graphic's material, so the material it was copied from is left
        /// unchanged. The current _Mask becomes _OldMask. If Reveal names a texture, it is loaded
        /// into _NewMask and copied into _OldMask on the first loop pass after it arrives. Each
        /// frame sets both colors to the gradient blend, and the loop ends once _lerp reaches 1.
        /// </summary>
        public IEnumerator RevealMapSection(Graphic inGraphic)
        {
            Material _mat = new Material(inGraphic.material);
            inGraphic.material = _mat;

            Texture _tex = _mat.GetTexture("_Mask");
            _mat.SetTexture("_OldMask", _tex);

            bool _haveNewTexture = false;
            // Clearing Reveal after the request means each named mask is requested only once;
            // later runs skip the load.
            if (Reveal != "")
            {
                AddressableAssets.AddressableLoadAsset<Texture>(Reveal, IconReveal);
                Reveal = "";
            }
            

            // Can run several frames after the request; the flag tells the loop to copy the
            // texture into _OldMask.
            void IconReveal(AddressableCount<Texture> inAddressableCount)
            {
                _mat.SetTexture("_NewMask", inAddressableCount);
                _haveNewTexture = true;
            }

            Color _col;
            float _lerp = 0f;
            while (_lerp < 1f)
            {
                _col = Color.Lerp(revealColor.Evaluate(0f), revealColor.Evaluate(1f), _lerp);

                _mat.SetColor("_OldColor", _col);
                _mat.SetColor("_NewColor", _col);
                if (_haveNewTexture)
                {
                    _mat.SetTexture("_OldMask", _mat.GetTexture("_NewMask"));
                    _haveNewTexture = false;
                }
                // Example: with revealTime 0.5 at 60 frames per second, each frame adds about
                // 0.033, so the loop lasts about 30 frames.
                _lerp += Time.deltaTime / revealTime;
                yield return new WaitForEndOfFrame();
            }
        }

        public void RevealSaveGame()
        {

        }

        /// <summary>
        /// Takes a marker from the pool, skipping any whose image was destroyed, and records it in
        /// availableMaps. It places the marker with the same scaling as MoveIcon, clears its old
        /// sprite and size, and loads inSprite into it through MissingSpriteLoaded. The pool must
        /// still hold a marker with an image, since Pop on an empty Stack throws
        /// InvalidOperationException.
        /// </summary>
        public void Populate(AddressableCount<Sprite> inSprite, string inName, bool inInsideCave, Vector2 inWorldPos, bool inReveal)
        {
            var _newIcon = _recyleIcons.Pop();
            while (_newIcon.image == null)
                _newIcon = _recyleIcons.Pop();

            _newIcon.insideCave = inInsideCave;

            GameManager.Instance.stateMachine.CurrentSavedState.availableMaps.Add(_newIcon.cacheRectForm);

            _newIcon.cacheRectForm.localPosition =
                new Vector3(inWorldPos.x / worldSize.x * mapUISize.x, inWorldPos.y / worldSize.y * mapUISize.y, 0);

            _newIcon.image.gameObject.name = inName;

            _newIcon.image.enabled = _newIcon.image.sprite != null;

            // A marker reused from the pool may still show its old sprite, which is released
            // before the image is cleared.
            if (_newIcon.image.sprite != null)
                _newIcon.image.sprite.Release();

            _newIcon.image.sprite = null;

            _newIcon.image.rectTransform.sizeDelta = Vector2.zero;

            _newIcon.image.gameObject.SetActive(true);

            _mapIcons.Add(_newIcon);

            if (inReveal)
                RevealSaveGame();
            AddressableAssets.AddressableLoadAsset(inSprite, _newIcon.MissingSpriteLoaded);
        }

        /// <summary>
        /// Each time the panel becomes active, focus goes to the first note button.
        /// </summary>
        public void OnEnable()
        {
            SelectMap();
        }

        public void SelectMap()
        {
            // Expects allNoteButtons to hold at least one button.
            allNoteButtons[0].Select();
        }

        /// <summary>
        /// Plays the select sound and gives each button that is active in the hierarchy the note
        /// manager's colors. Nothing happens, not even the sound, when _buttons is empty.
        /// </summary>
        public void SelectNotes()
        {
            if (_buttons.Count == 0)
                return;

            SoundManager.Instance.Broadcast(SoundKeys.Play2DSound, SoundKeys.MapNoteSelect);
            
            for (int _b = 0; _b < _buttons.Count; _b++)
            {
                if(_buttons[_b].gameObject.activeInHierarchy)
                    _buttons[_b].colors = MapNoteManager.Instance.buttonColors;
            }
        }

        /// <summary>
        /// Does nothing while no PlayerController exists. While enlarged, the scrollbars are forced
        /// visible on every frame.
        /// </summary>
        public void Update()
        {
            if (PlayerController.Instance != null)
            {
                switch (CurrentMap)
                {
                    case MapStatus.Enlarging:
                        // Example: with mapEnlargeSpeed 2 and a 0.1 second frame, the lerp rises
                        // by 0.2, so Enlarge is reached after five such frames.
                        _mapEnlargeLerp = Mathf.Clamp01(_mapEnlargeLerp + Time.deltaTime * mapEnlargeSpeed);
                        if (_mapEnlargeLerp >= 1f)
                            CurrentMap = MapStatus.Enlarge;
                        break;

                    case MapStatus.Normalizing:
                        _mapEnlargeLerp = Mathf.Clamp01(_mapEnlargeLerp - Time.deltaTime * mapEnlargeSpeed);
                        if (_mapEnlargeLerp <= 0f)
                            CurrentMap = MapStatus.Normal;
                        break;

                    case MapStatus.Enlarge:
                        mapScrollView.verticalScrollbarVisibility = ScrollRect.ScrollbarVisibility.Permanent;
                        mapScrollView.horizontalScrollbarVisibility = ScrollRect.ScrollbarVisibility.Permanent;
                        mapScrollView.verticalScrollbar.gameObject.SetActive(true);
                        mapScrollView.horizontalScrollbar.gameObject.SetActive(true);
                        break;
                }
            }          
        }
    }
}
