/*
 * The base class for unit edit status views. An isIng toggle selects which HP and attack values
 * are read from a card and which colour the hp and atk texts use.
 */
using UnityEngine;


public class UnitEditIngToggleStatus : MonoBehaviour {
  #region é³ã®ã¢ãä¸æè¡¨ç¤ºã®ã¤ã°ã«åã
  [SerializeField]protected UnityEngine.UI.Toggle isIng;
  [SerializeField]protected UnityEngine.UI.Text hp;
  [SerializeField]protected UnityEngine.UI.Text atk;
  [SerializeField]protected Color normalColor;
  [SerializeField]protected Color ingColor;

  protected virtual void Start(){
    isIng.onValueChanged.AddListener(_ => onToggleIng());
    // Called once at start so the colour matches the toggle before any change event.
    onToggleIng();
  }

  protected virtual void onToggleIng(){
    var color = isIng.isOn ? ingColor : normalColor;
    hp.SetRGB(color);
    atk.SetRGB(color);
  }

  protected long getHp(NetworkModel.UserCard card){
    return card.GetHP(isIng.isOn);
  }

  protected long getAtk(NetworkModel.UserCard card){
    return card.GetAtk(isIng.isOn);
  }
#endregion
}
