/*
 * Falling motion shared by boxes and dropped items. After a start delay, the position accelerates
 * downward under gravity each frame until it meets the top of the first land tile below, where it
 * stops and the drop counts as finished.
 */
using UnityEngine;

public class Drop {
  public const float _delayTime1 = 0.3f;
  public const float _delayTime2 = 2.0f;

  public Vector3 _localPos = Vector3.zero;
	private float _dropStartTime;
  private bool _isDropping = true;
	private float _yVelocity;

  public Drop(Vector3 localPos, float dropStartDelayTime) {
    _localPos = localPos;
    _dropStartTime = Time.time + dropStartDelayTime;
  }

  public bool IsFinished() {
    if (_isDropping == false) {
      return true;
    } else {
      return false;
    }
  }

  public Vector3 Update() {
    // Callers must discard the drop once IsFinished is true; calling Update after landing trips
    // this assert.
    Util.Assert(IsFinished() == false);

    if (_isDropping && (_dropStartTime <= Time.time)) {
      Vector3 localPos = _localPos;

      int tileX = Util.GetTileIdx(localPos.x);
      int tileY = Util.GetTileIdx(localPos.y);
      Vector3 nextLocalPos = localPos;

      // With no land tile below, the floor stays at float.MinValue and the fall never ends.
      float minY = float.MinValue;
      Tile firstMeetTile = MainFrame._battleObjMgr._map.FindFirstMeetTile(CompBit.Land, tileX, tileY, Dir.Down);
      if (firstMeetTile != null) {
        minY = firstMeetTile.GetBound(Dir.Up);
      }

      Util.Assert(_yVelocity <= 0.0f);
      nextLocalPos.y = Mathf.Max(nextLocalPos.y + (_yVelocity * Time.deltaTime), minY);
      if (nextLocalPos.y <= minY ) {
        _isDropping = false;
      } else {
        _yVelocity += (-Config._gravityAcc * Time.deltaTime);
      }
      
      _localPos = nextLocalPos;
    }

    return _localPos;
  }
}
