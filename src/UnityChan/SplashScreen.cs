/*
 * Loads the scene with the next build index whenever NextLevel is invoked.
 */
using UnityEngine;

namespace UnityChan
{
    [ExecuteInEditMode]
    public class SplashScreen : MonoBehaviour {

        void NextLevel()
        {
            Application.LoadLevel(Application.loadedLevel+1);
        }
    }
}
