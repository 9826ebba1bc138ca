/*
 * Loads a Unity scene by name through SceneManager and ends immediately.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace NodeCanvas.Tasks.Actions
{
    [Category("Application")]
    public class LoadScene : ActionTask {

        [RequiredField]
        public BBParameter<string> sceneName;
        /// <summary>
        /// Single, the default, replaces the loaded scenes; Additive keeps them and adds the new
        /// one.
        /// </summary>
        public BBParameter<LoadSceneMode> mode = LoadSceneMode.Single;

        public override string info{
            get { return string.Format("Load Scene {0}", sceneName.ToString()); }
        }

        override public void OnExecute(){
            // The scene finishes loading on a later frame, so ending the action here does not mean
            // the new scene is ready.
            SceneManager.LoadScene(sceneName.value, mode.value);
            EndAction();
        }
    }
}
