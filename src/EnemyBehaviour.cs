using UnityEngine;

/// <summary>
/// An enemy unit of the older battle: it takes hits through its AIHitCollider and can be buffed by
/// the hero's skills.
/// </summary>
public class EnemyBehaviour : MonoBehaviour
{
    public int hp;

    float damageBuff;
    float attackSpeedBuff;
    float movementSpeedBuff;

    public void ReceiveDamage(int _damage)
    {
        hp -= _damage;

        if (hp <= 0)
        {
            gameObject.SetActive(false);
        }
    }

    public void ApplyBuff(float _damage, float _attackSpeed, float _movementSpeed)
    {
        damageBuff += _damage;
        attackSpeedBuff += _attackSpeed;
        movementSpeedBuff += _movementSpeed;
    }

    public void RemoveBuff(float _damage, float _attackSpeed, float _movementSpeed)
    {
        damageBuff -= _damage;
        attackSpeedBuff -= _attackSpeed;
        movementSpeedBuff -= _movementSpeed;
    }
}
