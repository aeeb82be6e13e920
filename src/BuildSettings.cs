/*
 * Loads a BuildSettings text asset from Resources once, in Awake, and parses it into static
 * fields. The file holds up to four "KEY>value" lines in a fixed order: BUILD_NUM, PC_SPLIT,
 * MAC_SPLIT, LINUX_SPLIT. Each line is read and checked on its own, and a bad line only logs an
 * error. Its field then keeps its previous value, and parsing moves on to the next line. Callers
 * read the results through Instance and the getters.
 */
using UnityEngine;
using System.IO;
using NFH.AppLauncher;


public sealed class BuildSettings : MonoBehaviour {

    /*
    singleton i used
    */
    private BuildSettings ()
	{

	}

	/// <summary>
	/// Created once in the static initializer and handed out by Instance; the getters read static
	/// fields, so they return the same values whichever instance is used.
	/// </summary>
	private static readonly BuildSettings instance = new BuildSettings();

    /// <summary>
    /// Static, so a value parsed in Awake is visible through every instance; if BUILD_NUM is
    /// missing or invalid it keeps the enum's default value.
    /// </summary>
    private static AppName CurrentAppName;
    /// <summary>
    /// Defaults used when a line is missing or invalid; Awake never assigns AndroidSplit.
    /// </summary>
    private static bool PCSplit = false,
                        MACSplit = false,
                        LinuxSplit = false,
                        AndroidSplit = true;

    /// <summary>
    /// Returns the value parsed from the BUILD_NUM line.
    /// </summary>
    public AppName GetCurrentAppName()
    {
        return CurrentAppName;
    }

    /// <summary>
    /// Returns AndroidSplit, which Awake leaves at its initial value of true.
    /// </summary>
    public bool IsStandaloneSplited()
    {
        return AndroidSplit;
    }
    
	public static BuildSettings Instance
	{
		get{ return instance; }
	}

	private void Awake()
	{

        //Se llama una única vez
        TextAsset binAsset = Resources.Load("BuildSettings/BuildSettings") as TextAsset;

        // Resources.Load returns null when no asset exists at that path, and the cast also gives
        // null for a non-text asset.
        if (binAsset != null)
        {
            // Wraps the asset's raw bytes so the file can be read line by line; the using block
            // below disposes the reader.
            StreamReader reader = new StreamReader(new MemoryStream(binAsset.bytes));
            string line;
            string[] lineParts;
            using(reader){
                line = reader.ReadLine();
                if (!string.IsNullOrEmpty(line))
                {
                    // "BUILD_NUM>2" splits into ["BUILD_NUM", "2"]; a line with no '>' or with two
                    // of them gives a length other than 2 and is rejected.
                    lineParts = line.Split('>');
                    if(lineParts.Length == 2)
                    {
                        int res = 0;
                        // The key match is exact and case-sensitive, and TryParse rejects
                        // non-numeric values without throwing.
                        if (lineParts[0].Equals("BUILD_NUM") && int.TryParse(lineParts[1], out res))
                        {
                            // Only 1 and 2 map to an app; for example "BUILD_NUM>3" logs an error
                            // and leaves CurrentAppName unchanged.
                            switch (res)
                            {
                                case 1:
                                    CurrentAppName = AppName.NFH1;
                                    break;
                                case 2:
                                    CurrentAppName = AppName.NFH2;
                                    break;
                                default:
                                    Debug.LogError("BuildSettings file: BUILD_NUM key doesn't have a valid build number");
                                    break;
                            }
                        }
                        else
                        {
                            Debug.LogError("BuildSettings file is currupted");
                        }
                    }
                    else
                    {
                        Debug.LogError("BuildSettings file is currupted");
                    }
                }
                else
                {
                    Debug.LogError("Error with the build settings file!");
                }

                line = reader.ReadLine();
                if (!string.IsNullOrEmpty(line))
                {
                    lineParts = line.Split('>');
                    if (lineParts.Length == 2)
                    {
                        int res = 0;
                        if (lineParts[0].Equals("PC_SPLIT") && int.TryParse(lineParts[1], out res))
                        {
                            // 0 and 1 are the only accepted values; any other integer logs and
                            // keeps the default false.
                            switch (res)
                            {
                                case 0:
                                    PCSplit = false;
                                    break;
                                case 1:
                                    PCSplit = true;
                                    break;
                                default:
                                    Debug.LogError("BuildSettings file: PC_SPLIT key doesn't have a valid build number");
                                    break;
                            }
                        }
                        else
                        {
                            Debug.LogError("BuildSettings file is currupted");
                        }
                    }
                    else
                    {
                        Debug.LogError("BuildSettings file is currupted");
                    }
                }
                else
                {
                    Debug.LogError("Error with the build settings file!");
                }


                line = reader.ReadLine();
                if (!string.IsNullOrEmpty(line))
                {
                    lineParts = line.Split('>');
                    if (lineParts.Length == 2)
                    {
                        int res = 0;
                        if (lineParts[0].Equals("MAC_SPLIT") && int.TryParse(lineParts[1], out res))
                        {
                            switch (res)
                            {
                                case 0:
                                    MACSplit = false;
                                    break;
                                case 1:
                                    MACSplit = true;
                                    break;
                                default:
                                    Debug.LogError("BuildSettings file: MAC_SPLIT key doesn't have a valid build number");
                                    break;
                            }
                        }
                        else
                        {
                            Debug.LogError("BuildSettings file is currupted");
                        }
                    }
                    else
                    {
                        Debug.LogError("BuildSettings file is currupted");
                    }
                }
                else
                {
                    Debug.LogError("Error with the build settings file!");
                }

                line = reader.ReadLine();
                if (!string.IsNullOrEmpty(line))
                {
                    lineParts = line.Split('>');
                    if (lineParts.Length == 2)
                    {
                        int res = 0;
                        if (lineParts[0].Equals("LINUX_SPLIT") && int.TryParse(lineParts[1], out res))
                        {
                            switch (res)
                            {
                                case 0:
                                    LinuxSplit = false;
                                    break;
                                case 1:
                                    LinuxSplit = true;
                                    break;
                                default:
                                    Debug.LogError("BuildSettings file: LINUX_SPLIT key doesn't have a valid build number");
                                    break;
                            }
                        }
                        else
                        {
                            Debug.LogError("BuildSettings file is currupted");
                        }
                    }
                    else
                    {
                        Debug.LogError("BuildSettings file is currupted");
                    }
                }
                else
                {
                    Debug.LogError("Error with the build settings file!");
                }
            }

            
        }
        else
        {
            // With no asset, every field keeps its initial value.
            Debug.LogError("BuildSettings file doesn't exist!");
        }
	}
}
