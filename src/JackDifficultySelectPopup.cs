/*
 * Fills the difficulty popup with one button per enemy entry, each cloned from a template button
 * that is destroyed once all clones exist.
 */
using Donuts.Common;
using UnityEngine.UI;
using UnityEngine.Events;
using NetworkModel;

public class JackDifficultySelectPopup : FlatPopup<JackDifficultySelectPopup>
{
    public void SetData(JackBattleLoadParameter param)
    {
        setCloseButton(false);

        var baseButton = getChild<Button>("DifficultySelector/Base");
        foreach (var data in param.Data.enemyInfoList)
        {
            var button = Instantiate(baseButton);
            button.transform.SetParent(baseButton.transform.parent);
            button.GetComponentInChildren<Text>().text = data.bossInfo.difficulty;
            ButtonExtension.AddTapSE(button);
            // The index is found by reference match; tapping the button stores it as EnemyIndex,
            // saves the parameter and closes the popup.
            var index = param.Data.enemyInfoList.FirstIndexOf(d => d == data);
            button.onClick.AddListener(() =>
            {
                param.EnemyIndex = index;
                param.Save();
                Hide();
            });

            if (param.EnemyInfo == data)
            {
                // Only the button for the current entry has its material cleared, which sets it
                // apart from the others.
                button.image.material = null;
            }
        }
        Destroy(baseButton.gameObject);
    }
}
