/*
 * Lists three message kinds, numbered 0 to 2 in declaration order.
 */
using UnityEngine;

public enum MessageType {
    Normal,
    System,
    Chat,
}
