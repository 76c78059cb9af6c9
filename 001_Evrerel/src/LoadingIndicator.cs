using UnityEngine;

/// <summary>
/// ロード中プログレス表示を管理するクラス。
/// </summary>
public class LoadingIndicator
{
	/// <summary>
	/// プログレス表示を作成。
	/// </summary>
	public LoadingIndicator(Color color)
	{
	}

	/// <summary>
	/// 追加。
	/// </summary>
	public void Add()
	{
	}

	/// <summary>
	/// 削除。
	/// </summary>
	public void Remove()
	{
	}

	/// <summary>
	/// 値をセット。
	/// </summary>
	public void SetProgress(float progress)
	{
	}
}
