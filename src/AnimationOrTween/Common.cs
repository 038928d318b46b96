namespace AnimationOrTween
{
    /// <summary>
    /// デフォルトの再生方法
    /// </summary>
    public enum Trigger
    {
        OnClick,
        OnHover,
        OnPress,
        OnHoverTrue,
        OnHoverFalse,
        OnPressTrue,
        OnPressFalse,
        OnActivate,
        OnActivateTrue,
        OnActivateFalse,
        OnDoubleClick,
        OnSelect,
        OnSelectTrue,
        OnSelectFalse,
    }

	/// <summary>
	/// 再生方向
	/// </summary>
	public enum Direction
	{
		/// <summary>
		/// The values are used as a sign: -1 plays backward, 1 plays forward, and 0 flips the
		/// current direction.
		/// </summary>
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}

    /// <summary>
    /// 再生時に、gameObjectを有効化する条件
    /// </summary>
    public enum EnableCondition
    {
        /// <summary>
        /// 何もしない
        /// </summary>
        DoNothing,

        /// <summary>
        /// 有効化してから再生
        /// </summary>
        EnableThenPlay,
    }

    /// <summary>
    /// 再生が終わった際に、gameObjectを無効化する条件
    /// </summary>
    public enum DisableCondition
    {
        /// <summary>
        /// 逆再生終了後無効化
        /// </summary>
        DisableAfterReverse = -1,

        /// <summary>
        /// 無効化しない
        /// </summary>
        DoNotDisable = 0,

        /// <summary>
        /// 順再生終了後無効化
        /// </summary>
        DisableAfterForward = 1,
    }
}
