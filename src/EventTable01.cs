/// <summary>
/// Events of girl 0.
/// </summary>
public class EventTable01 : EventTable {
	/// <summary>
	/// Belongs to girl 0 and holds one event with background index 0; FindEvent returns it only
	/// when her play count is exactly 1.
	/// </summary>
	public EventTable01 () : base (0)
	{
		// 初回プレイ：自己紹介
		Add (1, 0,
			new EventCommandGirlFace ("eye_normal", "face_smile", "head_normal"),
			new EventCommandGirlShow (),
			new EventCommandGirlMessage ("はじめまして！わたし、素数が大好きなの。"),
			new EventCommandMessage ("素数が好きな女の子に出会った。"),
			new EventCommandGirlMessage ("一緒に素数を見つけようね！"),
			new EventCommandTimerWait (1.0f));
	}
}
