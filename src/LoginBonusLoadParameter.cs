/*
 * Carries the login bonuses still to be shown; LoginBonusManager removes the first one after
 * showing it.
 */
using System.Collections.Generic;

public class LoginBonusLoadParameter : ISceneLoadParameter
{
	public List<NetworkModel.LoginBonus> LoginBonusList;

	public LoginBonusLoadParameter(List<NetworkModel.LoginBonus> loginBonusList)
	{
		LoginBonusList = loginBonusList;
	}
}
