// Replacement for the rebindable-input library (RebindableAxis): an axis binding. The game lists
// the axes but reads nothing of them, so it holds nothing.
using System;

[Serializable]
public class RebindableAxis
{
}
