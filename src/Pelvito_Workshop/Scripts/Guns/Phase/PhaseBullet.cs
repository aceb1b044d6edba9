// PhaseGun's projectile: a MoveTrail bullet (PhaseGun and BulletCalculator use only MoveTrail's members).
public class PhaseBullet : MoveTrail { }
