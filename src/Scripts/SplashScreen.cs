/*
 * Shows a splash window with a spinner and an optional progress bar that follows an async
 * operation, then fades out and hides itself. Callers set the operation with AsyncProgress and
 * start the polling coroutine. The fade begins when the operation completes, or when
 * FinishProgress is called with the bar hidden. Update then fades the canvas group and reports
 * through onFinished.
 */
using System;
using System.Collections;
using System.Dynamic;
using TalneRex;
using TalneRex.Manager;
using TalneRex.UI;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class SplashScreen : UIWindow
{
    public Slider progressBar;
    public Text progressMessage;
    public Image[] splashScreens;
    public Image splashBackground;
    public int SplashScreenIndex
    {
        get => _curSplashIndex;
        set
        {
            for (int i = 0; i < splashScreens.Length; i++)
            {
                // Enables only the image at the new index. An index outside the array hides them
                // all.
                splashScreens[i].enabled = value == i;
            }

            _curSplashIndex = value;
        }
    }


    public AsyncOperation _operation;
    public float _baseValue;

    public Action onFinished;

    public bool _fadeOut;
    public float _fadeOutTime;

    public Image _spinner;

    public int _curSplashIndex;
    public override void Awake()
    {
        base.Awake();
    }

    public override void OnEnable()
    {
        base.OnEnable();
    }

    public override void OnDisable()
    {
        base.OnDisable();
    }

    public void AsyncProgress(AsyncOperation inOperation, float inBaseValue, string inMessage = "", bool showBar = false, bool showMessage = false)
    {
        progressBar.gameObject.SetActive(showBar);
        progressMessage.gameObject.SetActive(showMessage);
        
        _operation = inOperation;
        _baseValue = inBaseValue;
        progressMessage.text = inMessage;
    }
    
    public void FinishAsyncProgress()
    {
        _operation = null;
    }

    public IEnumerator Progress()
    {
        progressBar.value = 0;

        while (_operation != null && !_operation.isDone)
        {
            progressBar.value = _operation.progress;
            
            yield return null;
        }

        // If the operation was cleared, the loop ends without starting the fade.
        if (_operation != null)
        {
            _fadeOut = true;
        }

    }

    public void StartProgress()
    {
        StartCoroutine(Progress());
    }

    public void FinishProgress()
    {
        // While the bar is showing, the fade is left to Progress, which starts it once the
        // operation completes.
        if(!progressBar.gameObject.activeSelf)
            _fadeOut = true;
    }

    public virtual void Update()
    {
        // Spinner
        _spinner.transform.rotation = Quaternion.Euler(_spinner.transform.rotation.eulerAngles + new Vector3(0,0,360 * 2 * Time.deltaTime));

        // Fade out, then hide
        if (_fadeOut)
        {
            // Unscaled time keeps the fade running while the game is paused. Example: a 0.5 second
            // fade drops alpha by about 0.033 per frame at 60 fps. A fade time of zero or less
            // hides the window at once.
            CanvasGroup.alpha = _fadeOutTime > 0 ? CanvasGroup.alpha - Time.unscaledDeltaTime / _fadeOutTime : 0;

            if (CanvasGroup.alpha <= 0)
            {
                _fadeOut = false;
                gameObject.SetActive(false);
                // Alpha goes back to 1 after hiding, so the next showing starts fully visible.
                CanvasGroup.alpha = 1;
                onFinished?.Invoke();
            }
        }
    }
}
