/*
 * Runs a credits window that scrolls itself. Update moves the vertical scrollbar value from 1 down
 * to 0 at scrollSpeed per second. When it reaches 0, Update waits waitToAutoScroll seconds and
 * then restarts from 1. OnScroll feeds manual scrolling into the same _autoScroll value, so
 * auto-scrolling carries on from wherever the user left it.
 */
using UnityEngine;
using System;
using TalneRex;
using UnityEngine.UI;

namespace TalneRex.UI
{
    public class CreditsMenu : UIWindow
    {
        public ScrollRect scrollRect;
        public UnityEngine.UI.Scrollbar scrollbar;
        [Tooltip("How fast to automatic scroll down")]
        public float scrollSpeed;
        [Tooltip("How many seconds we will wait to start auto scroll when we manually scroll")]
        public float waitToAutoScroll;
        public GameObject[] backButtonGameObjects;
        [Tooltip("The menu object that takes the selection when the credits get the focus")]
        public GameObject menu;
        public float _waitTime;
        public float _autoScroll;
        public bool _tryStopEndCredits;

        public override void Awake()
        {
            base.Awake();
        }

        public override void Focus()
        {
            MenuSystem.instance.SetMenusChild(menu);
        }

        public override void Open()
        {
            // Open turns every back button on, and OpenWithoutBackButton relies on that before it
            // hides some of them again.
            base.Open();
            isActive = true;
            _tryStopEndCredits = false;
            for(int i = 0; i < backButtonGameObjects.Length; ++i)
            {
                backButtonGameObjects[i].SetActive(true);
            }
            Focus();
        }

        public void OpenWithoutBackButton()
        {
            Open();
            for(int i = 0; i < backButtonGameObjects.Length; ++i)
            {
                // A back button stays visible only if its name appears within this window's object
                // name, e.g. a button named "Credits" on "CreditsMenu".
                if(!gameObject.name.Contains(backButtonGameObjects[i].name))
                    backButtonGameObjects[i].SetActive(false);
            }
        }

        public virtual void Update()
        {
            // With a value at or below 0 the scroll has finished or been dragged to the end, so
            // time builds up until the restart delay has passed.
            if(_autoScroll <= 0)
            {
                _waitTime += Time.deltaTime;
                if(_waitTime > waitToAutoScroll)
                {
                    _waitTime = 0;
                    _autoScroll = 1;
                }
            }
            else
                _autoScroll -= Time.deltaTime * scrollSpeed;
            scrollRect.verticalScrollbar.value = _autoScroll;
        }

        public void OnScroll(float inValue)
        {
            // Clamped to 0..1 so that a manual scroll past either end can't push the auto-scroll
            // value out of the scrollbar's range.
            if(inValue < 0)
				inValue = 0;
			else if(inValue > 1)
				inValue = 1;
            _autoScroll = inValue;
        }
    }
}
