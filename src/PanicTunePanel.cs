/*
 * Fills the inherited song info fields for a chart, loading the jacket on the caller's queue. The
 * cost shown is the chart's resource number times the CP rate, for example 3 × 20 = 60; a rate of
 * 0 leaves the cost text as it was.
 */
using Donuts;
using Donuts.Resource;
using Donuts.Sound;
using UnityEngine;
using UnityEngine.UI;

public class PanicTunePanel : SongSelectInfo {

    [SerializeField]
    private Text costLabel;

    [SerializeField]
    private RawImage jacket;


    public void SetData(TaskQueue queue, NetworkModel.Chart chart, int cpConsumeRate =0) {

        this.chart = chart;
        queue.EnqueueLoadTexture(chart.GetJacketName(), t => jacket.texture = t);
        title.text = chart.MusicMaster.MusicName;
        updateIcon();
        if(cpConsumeRate != 0){
            cost.text = (chart.Master.ResourceNum * cpConsumeRate).ToString();
        }
        updateDifficulty();
    }

}
