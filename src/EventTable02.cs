/// <summary>
/// Events of girl 1.
/// </summary>
public class EventTable02 : EventTable {
	/// <summary>
	/// Belongs to girl 1 and holds one event with background index -1; FindEvent returns it only
	/// when her play count is exactly 1.
	/// </summary>
	public EventTable02 () : base (1)
	{
		// 初回プレイ：自己紹介
		Add (1, -1,
			new EventCommandGirlFace ("eye_normal", "face_normal", "head_ribbon"),
			new EventCommandGirlShow (),
			new EventCommandGirlMessage ("あなたが素数を集めている人？"),
			new EventCommandMessage ("もう一人の女の子がやってきた。"),
			new EventCommandGirlMessage ("わたしにも素数を見せてよね。"),
			new EventCommandTimerWait (1.0f));
	}
}
