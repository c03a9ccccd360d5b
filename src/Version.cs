/*
 * Clears cached files when no version number is stored or the stored one is below the constant,
 * then stores the constant.
 */
using UnityEngine;
using System.IO;

public class Version : MonoBehaviour {

    private const int version = 6;

    private const string verKey = "version";

    private void Awake() {
        UpdateResources();
    }

    private void UpdateResources() {
        if ( !PlayerPrefs.HasKey( verKey ) || PlayerPrefs.GetInt( verKey ) < version ) {
            DeleteResources();
            PlayerPrefs.SetString("existsAssetKey","false");
        }

        // 将游戏注册表里面标记版本设为最新  
        PlayerPrefs.SetInt( verKey, version );
    }

    private void DeleteResources() {
        // Scans only the top level of persistentDataPath and matches bundle_ anywhere in the full
        // path.
        string[] paths = Directory.GetFiles(Application.persistentDataPath);
        for (int i = 0; i < paths.Length; i++) {
            if (paths[i].Contains("bundle_")) {
                File.Delete(paths[i]);
            }
        }
    }
 }
