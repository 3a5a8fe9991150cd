using System;

namespace thrts3
{
	/// <summary>
	/// 例外を用意するクラスです。
	/// </summary>
	class GameException : Exception
	{
		/// <summary>
		/// 例外クラスのインスタンスを生成します。
		/// </summary>
		/// <param name="message">メッセージ</param>
		public GameException(string message) : base(message) { }

		/// <summary>
		/// 例外クラスのインスタンスを生成します。
		/// </summary>
		/// <param name="format">メッセージのフォーマット</param>
		/// <param name="arg">メッセージのフォーマットの％パラメータに代入する値</param>
		public GameException(string format, params object[] arg) : base(string.Format(format, arg)) { }
	}

	/// <summary>
	/// ロード関係の例外を用意するクラスです。
	/// </summary>
	class LoadException : GameException
	{
		/// <summary>
		/// 例外クラスのインスタンスを生成します。
		/// </summary>
		/// <param name="message">メッセージ</param>
		public LoadException(string message) : base(message) { }

		/// <summary>
		/// 例外クラスのインスタンスを生成します。
		/// </summary>
		/// <param name="format">メッセージのフォーマット</param>
		/// <param name="arg">メッセージのフォーマットの％パラメータに代入する値</param>
		public LoadException(string format, params object[] arg) : base(string.Format(format, arg)) { }
	}

	/// <summary>
	/// 必要なデータが見つからなかった場合の例外を用意するクラスです。
	/// </summary>
	class NotFoundException : GameException
	{
		/// <summary>
		/// 例外クラスのインスタンスを生成します。
		/// </summary>
		/// <param name="message">メッセージ</param>
		public NotFoundException(string message) : base(message) { }

		/// <summary>
		/// 例外クラスのインスタンスを生成します。
		/// </summary>
		/// <param name="format">メッセージのフォーマット</param>
		/// <param name="arg">メッセージのフォーマットの％パラメータに代入する値</param>
		public NotFoundException(string format, params object[] arg) : base(string.Format(format, arg)) { }
	}

	/// <summary>
	/// 不正なオペレーションが要求された場合の例外を用意するクラスです。
	/// </summary>
	class InvalidOperationException : GameException
	{
		/// <summary>
		/// 例外クラスのインスタンスを生成します。
		/// </summary>
		/// <param name="message">メッセージ</param>
		public InvalidOperationException(string message) : base(message) { }

		/// <summary>
		/// 例外クラスのインスタンスを生成します。
		/// </summary>
		/// <param name="format">メッセージのフォーマット</param>
		/// <param name="arg">メッセージのフォーマットの％パラメータに代入する値</param>
		public InvalidOperationException(string format, params object[] arg) : base(string.Format(format, arg)) { }
	}
}
