using UnityEngine;
using System.Collections;
#if UNITY_IPHONE || UNITY_ANDROID
using UnityEngine.iOS;
#endif

public class LoadingScreen : MonoBehaviour {
    public static bool waitForSelection = false;

    public GameObject loadingBar;
    public GameObject languageSelection;
    public GameObject languageOption;
    public UILabel progressLabel;
    public UISlider progressBar;

    void Start() {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        StartCoroutine( GetLanguage() );
        Screen.autorotateToPortrait = true;
        Screen.autorotateToPortraitUpsideDown = true;
    }

    IEnumerator GetLanguage() {
        while( !LanguageDictionary.isReady ) {
            // update download stats
            progressLabel.text = LanguageDictionary.progressText;
            progressBar.value = LanguageDictionary.progress;
            yield return null;
        }

        // language dictionary is ready
        progressBar.gameObject.SetActive( false );

        // wait a frame
        yield return null;

        string language = PlayerPrefs.GetString( "lang", string.Empty );
        if( !AuthCheck.IsLanguageUnlocked() ) language = "English";
        if( language != string.Empty && !waitForSelection ) {
            LanguageDictionary.currentLanguage = language;
            LanguageText.RefreshAllText();
            yield return null;
            Application.LoadLevel( "Landing" );
        } else {
            waitForSelection = false;
            loadingBar.SetActive( false );
            languageSelection.SetActive( true );
            languageOption.SetActive( true );

            // create options for all other languages
            for( int i = 0; i < LanguageDictionary.allLanguages.Length; i++ ) {
                string lang = LanguageDictionary.allLanguages[i];
                GameObject opt = GameObject.Find( "lang_"+lang );
                if( opt == null ) {
                    // create
                    opt = GameObject.Instantiate( languageOption );
                    opt.transform.parent = languageOption.transform.parent;
                    opt.transform.localScale = Vector3.one;
                    opt.transform.localPosition = Vector3.up * i * -80f;
                    opt.name = "lang_"+lang;

                    // set text
                    opt.GetComponentInChildren<UILabel>().text = LanguageDictionary.GetText( "Language", lang );

                    // show checkmark
                    opt.transform.Find( "Check" ).gameObject.SetActive( LanguageDictionary.currentLanguage == lang );
                    StartCoroutine( LoadFlagImage( lang, opt.transform.Find("Flag").GetComponent<Renderer>() ) );

                }
            }

            // save default language
            PlayerPrefs.SetString( "lang", LanguageDictionary.currentLanguage );

            languageOption.SetActive( false );

            FingerGestures.OnTap += HandleOnTap;

        }


    }

    // get the image from the network if we havent downloaded yet
    IEnumerator LoadFlagImage( string language, Renderer rend ) {

        string localPath = Application.persistentDataPath + "/flags/" + language + ".png";
        string remotePath = "https://translations.example/flags/" + language + ".png";

        Texture2D flagImage = GetLocalImage( language );

        if( flagImage != null ) {
            rend.material.mainTexture = flagImage;
            ResizeFlagTexture( rend );
            Debug.Log( "resources: " + language );
            yield break;
        }

        // check if we already saved it locally
        WWW localWWW = new WWW( "file://" + localPath );

        while( !localWWW.isDone ) {
            yield return null;
        }

        if( localWWW.error == null ) {
            rend.material.mainTexture = localWWW.texture;
            ResizeFlagTexture( rend );
            Debug.Log( "local: " + language );
            yield break;
        } else {
            // file does not exist yet or error loading, pull from remote
            WWW www = new WWW( remotePath );
            rend.enabled = false;

            while( !www.isDone ) {
                yield return null;
            }

            if( www.error == null ) {
                if( !System.IO.Directory.Exists( Application.persistentDataPath + "/flags/" ) ) {
                    System.IO.Directory.CreateDirectory( Application.persistentDataPath + "/flags/" );
                }
                System.IO.File.WriteAllBytes( localPath, www.bytes );
                SetNoBackup( localPath );
                rend.material.mainTexture = www.texture;
                ResizeFlagTexture( rend );
                Debug.Log( "remote: " + language );
            }
        }
    }

    Texture2D GetLocalImage( string language ) {
        return Resources.Load<Texture2D>( "flag_" + language );
    }

    void SetNoBackup( string path ) {

        // add iOS no backup tag to file to prevent rejection of app during submission
#if UNITY_IPHONE
        UnityEngine.iOS.Device.SetNoBackupFlag( path );
#endif

    }

    void ResizeFlagTexture( Renderer rend ) {
        float scale = rend.transform.localScale.x;

        if( rend.material.mainTexture.width > rend.material.mainTexture.height ) {
            rend.transform.localScale = new Vector3( scale, scale * rend.material.mainTexture.height / rend.material.mainTexture.width );
        } else {
            rend.transform.localScale = new Vector3( scale * rend.material.mainTexture.width / rend.material.mainTexture.height, scale );
        }
        rend.enabled = true;
    }

    void HandleOnTap( Vector2 fingerPos ) {
        RaycastHit hit;
        if( Physics.Raycast( UICamera.mainCamera.ScreenPointToRay( Input.mousePosition ), out hit ) ) {
            string clickedName = hit.collider.name;
            if( clickedName == "OK" ) {
                languageSelection.SetActive( false );
                loadingBar.SetActive( true );
                FingerGestures.OnTap -= HandleOnTap;
                Application.LoadLevelAsync( "Landing" );

            } else if( clickedName.Substring( 0, 4 ) == "lang" ) {
                PlayerPrefs.SetString( "lang", LanguageDictionary.currentLanguage = clickedName.Substring( 5 ) );
                PlayerPrefs.Save();
                // uncheck all
                for( int i = 0; i < languageOption.transform.parent.childCount; i++ ) {
                    languageOption.transform.parent.GetChild( i ).Find( "Check" ).gameObject.SetActive( false );
                }
                // set this one as checked
                hit.collider.transform.Find( "Check" ).gameObject.SetActive( true );
            }
        }
    }

}
