using UnityEngine;

public class PlayerRespiteAnim : MonoBehaviour {

	private string[] _anims = new string[2];

	void Start () {

		_anims[0] = "PlayerReadBook0";
		_anims[1] = "PlayerReadBook1";

	}

	void Update () {

		// Queues a random reading animation each frame; CompleteOthers lets it start only after
		// the current one ends.
		animation.CrossFadeQueued(_anims[Random.Range(0, 2)], 0.1f, QueueMode.CompleteOthers);

	}

}
