/// <summary>
/// Lists six power-up kinds, numbered from zero in the order written.
/// </summary>
public enum PowerUpTypes {
  ANTI_EXPLOSION,
  ANTI_GRAV,
  ANTI_DROP,
  CONDUCTIVITY,
  EVASION,
  SHIELD
}
