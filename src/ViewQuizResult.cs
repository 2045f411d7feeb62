/*
 * A SpritePopup with no behavior of its own.
 */
using UnityEngine;

public class ViewQuizResult : SpritePopup {
}
