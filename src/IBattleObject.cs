/// <summary>
/// Anything in the N battle that can be hit, healed, slowed or buffed: minions, summoners and bosses.
/// </summary>
public interface IBattleObject
{
    bool IsDead();
    void Damaged(float damage);
    void Damaged(float damage, bool isCrit);
    void Damaged(float damage, float heroKillerDmgMult, float towerKillerDmgMult);
    void Heal(float amount);
    void Slowed(float amount, float duration);
    void Activate_DPS_Instance(float dps, float duration);
    void AmplifyDamageReceived(float multiplier, float duration);
}
