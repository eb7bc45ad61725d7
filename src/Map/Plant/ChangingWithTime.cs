/*
 * Holds timed replacement data: the saved appearance turn, a delay, the replacement entity and a
 * matching code.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace Jalmeria.Map.Plant {
    public class ChangingWithTime : MonoBehaviour {

        [Attribute.FieldToSave]
        public int appearanceTurn;

        public int delay;
        public MapEntity replacementEntity;
        public string code;
    }
}
