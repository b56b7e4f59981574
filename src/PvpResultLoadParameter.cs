/*
 * Carries the player's formation, the live ScoreManager and a request parameter factory into the
 * PvP result scene.
 */
using System;
using Donuts;


	/// <summary>
	/// pvp結果画面
	/// </summary> 
	public class PvpResultLoadParameter : ISceneLoadParameter
	{
		
        public PvpResultLoadParameter(NetworkModel.UnitMember[] unitMemberList, ScoreManager score, Func<Donuts.Network.DefaultParam> param)
	    {
	        UnitMemberList = unitMemberList;
	        this.ScoreManager = score;
            ParamCreator      = param;
	    }
		
	    /// <summary>
	    /// プレイヤーの編成（Pvpでは左固定）
	    /// </summary>
	    public NetworkModel.UnitMember[] UnitMemberList { get; private set; }

	    /// <summary>
	    /// ScoreManager
	    /// </summary>
	    public ScoreManager ScoreManager { get; private set; }

        /// <summary>
        /// PvpWaitingManager.Connect calls this for every request it sends, so each attempt gets
        /// freshly built parameters.
        /// </summary>
        public Func<Donuts.Network.DefaultParam> ParamCreator { get; private set; }
	}
