/*
 * Estimates the memory needed by distinct card images, at 729 kB each, against 30% of the device's
 * system memory. It stores a per-side shrink factor in Scale, which is 1 when the images already
 * fit.
 */
using System.Linq;
using UnityEngine;

public static class CardMemoryCalclator
{
    private const int DefaultSize = 124416;
    private const float AllowMemoryRate = 0.3f;

    private const int DefaultByte = 6;
    private const int ResizeByte = 9;

    public static float Scale
    {
        get;
        private set;
    }

    public static void Calclate(System.Collections.Generic.List<CardListData> data)
    {

        var num = data.Select(c => c.Card.cardId).Distinct().Count();
        Debug.Log("枚数: " + num);



        float oneResourceSize = 729;
        Debug.Log("1枚あたりの容量(kB): " + oneResourceSize);
        var dataSizeMb = oneResourceSize * num / 1024f;
        Debug.Log("総容量(MB): " + dataSizeMb);

        // 端末のメモリから算出する
        var systemMemorySizeMb = SystemInfo.systemMemorySize;
        Debug.Log("デバイスの容量(MB): " + systemMemorySizeMb);

        var allowMemory = systemMemorySizeMb * AllowMemoryRate;
        Debug.Log("これくらいには抑えたいって容量(MB): " + allowMemory);

        Debug.Log("1枚あたりに割ける容量(kB): " + (allowMemory / num));

        if (allowMemory > dataSizeMb)
        {
            Debug.Log("縮小せず!");
            Scale = 1f;
            return;
        }

        //圧縮後の容量に、そのまま縮小できないぶんの 1.5 倍のスペースは見込んでおく
        dataSizeMb *= 1.5f;
        // The square root is used because image area scales with the side squared. For example,
        // 1000 cards need 711.9 MB; with 2048 MB of memory the allowance is 614.4 MB. The estimate
        // becomes 1067.9 MB after the 1.5 factor, so Scale = sqrt(614.4 / 1067.9) ≈ 0.758.
        Scale = Mathf.Sqrt(allowMemory / dataSizeMb);
        Debug.Log("1辺の縮小率: " + Scale);


    }

}
