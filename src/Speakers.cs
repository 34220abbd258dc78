/// <summary>
/// Ten speaker identities; NONE is zero, so it is the enum's default value.
/// </summary>
public enum Speakers {
  NONE,
  WILSON,
  ARDOUR,
  SECUROTRON,
  MEMORY,
  UNKNOWN_USER,
  SYSTEM,
  CONVERSATION,
  FUMIKO,
  SYSTEM_2
}
