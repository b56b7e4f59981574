/*
 * Scene object holding shared button materials and a reporter prefab, reached through a static
 * Instance.
 */
using UnityEngine;

public class ResourceInitializer : MonoBehaviour
{
    #region インスタンス変数

    [SerializeField]
    public Material HighlightButtonPressedMaterial;

    [SerializeField]
    public Material HighlightButtonDisabledMaterial;

    #endregion インスタンス変数

    #region プロパティ

    /// <summary>
    /// Returns the instance set in Awake, or searches the scene if asked before Awake has run.
    /// </summary>
    public static ResourceInitializer Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<ResourceInitializer>();
            }
            return instance;
        }
    }

    #endregion プロパティ

    #region フィールド

    private static ResourceInitializer instance;

    public GameObject reporterPrefab;

    #endregion フィールド

    #region メソッド

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
    }

    #endregion メソッド
}
