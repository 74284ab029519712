/*
 * Prepares the app: lowers quality settings, starts Amplitude analytics, loads player saves and
 * initialises player data. Start then loads the "Game" scene, after every Awake in this scene has
 * run.
 */
using CoreScripts.PlayerData;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;
using Dordevel.IDChecker;

namespace InitScene
{
    public class InitSceneScript : MonoBehaviour
    {
        [SerializeField] private string amplitudeId;
        
        private void Awake()
        {
	        QualitySettings.softVegetation = false;
	        QualitySettings.pixelLightCount = 0;
	        QualitySettings.realtimeReflectionProbes = false;
	        
	        QualitySettings.anisotropicFiltering = AnisotropicFiltering.Disable;
	        Graphics.activeTier = GraphicsTier.Tier1;

	        // Screen.sleepTimeout is in seconds, so the screen may dim after 50 s without input.
	        Screen.sleepTimeout = 50;
	        
	        Amplitude.Instance.logging = false;
	        string amplitudeToken = DordevelIDChecker.GetTokenByType(TokenType.Amplitude);
	        // Falls back to the serialized amplitudeId when the token lookup returns null or
	        // empty.
	        amplitudeToken = string.IsNullOrEmpty(amplitudeToken) ? amplitudeId : amplitudeToken;
	        Amplitude.Instance.init(amplitudeToken);
            
            // Saves are loaded before PlayerData.Init is called.
            PlayerData.LoadSaves();
	        PlayerData.Init();
        }

        private void Start()
        {
            SceneManager.LoadSceneAsync("Game");
        }
    }
}
