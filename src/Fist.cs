// A punch: a bullet held in the attacker's right hand until the actor clears it.
public class Fist : Bullet {
}
