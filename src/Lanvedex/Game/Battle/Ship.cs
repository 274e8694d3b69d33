/*
 * Holds one battle ship's HP, attack and defense, and reports each change through public callbacks
 * while keeping the skin texture, height and tint in step with the HP fraction. Init must run
 * first, because it supplies the ShipData, textures and max HP that everything else reads. During
 * a fight the handler calls DealDamage and ReceiveDamage once per tick. DealDamage sometimes fires
 * a pooled muzzle flash and bullet from a cannon position drawn without repeats, while
 * ReceiveDamage drains defense before HP. After a defeat, BoomCoroutine sinks and fades the ship.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Lanvedex.Game.Battle
{
    public class Ship : MonoBehaviour
    {
        public Action<int, int> onShipBonus;
        public Action<int> onDodge;
        public Action<int> onMiss;
        public Action<E_ChipType> onShowBuff;
        public Action<E_ChipType> onHideBuff;
        public Action<int> onHpChanged;
        public Action<int> onAttackChanged;
        public Action<int> onDefenseChanged;
        public Action onBulletAnimationEnded;

        [SerializeField] GameObject pivotSkinGO = default;

        [SerializeField] GameObject skinGO = default;
        [SerializeField] MeshRenderer skinMR = default;

        /// <summary>
        /// Mirrors the ship's x position in Init and flips the sign of the bullet targets in Shoot.
        /// </summary>
        [Space, SerializeField] bool isLeftPosition = false;
        [SerializeField] Color startColor = default;
        [SerializeField] Color middleColor = default;
        [SerializeField] Color endColor = default;

        [SerializeField] AnimationCurve hideAnimationCurve = default;
        [SerializeField] string shotSoundName = default;

        [Space, SerializeField] GameObject shipBonusGO = default;
        [SerializeField] GameObject boomChangeGO = default;
        [SerializeField] GameObject boomEndGO = default;

        [Space, SerializeField] GameObject shotPrefab = default;
        [SerializeField] Bullet bulletPrefab = default;
        [SerializeField] GameObject ricochetPrefab = default;
        [SerializeField] GameObject waterSplashPrefab = default;

        public int MaxHp { get; private set; }
        /// <summary>
        /// Every assignment, including the one in Init, raises onHpChanged and refreshes the skin.
        /// </summary>
        public int Hp
        {
            get { return hp; }
            set
            {
                hp = value;

                onHpChanged?.Invoke(hp);

                UpdateSkin(PercentHp);
            }
        }
        public float PercentHp
        {
            get { return (float)Hp / MaxHp; }
        }
        public bool IsFullHp
        {
            get { return Hp == MaxHp; }
        }
        public int Attack
        {
            get { return attack; }
            set
            {
                attack = value;
                onAttackChanged?.Invoke(attack);
            }
        }
        public int Defense
        {
            get { return defense; }
            set
            {
                defense = value;
                onDefenseChanged?.Invoke(defense);
            }
        }

        ShipData shipData;

        Vector3 waterSplashScale = new Vector3(0.15f, 0.15f, 0.15f);
        Vector3 bulletRandomPosition = Vector3.zero;

        /// <summary>
        /// Cannon positions not yet used in the current cycle. Shoot removes one per shot and
        /// refills the list from ShipData once it is empty.
        /// </summary>
        List<Vector3> leftCanonPositions;

        Dictionary<E_SkinState, Texture2D> skinTextures;

        int hp;
        int attack;
        int defense;

        E_SkinState currSkinState;
        /// <summary>
        /// Counts the 40% rolls in DealDamage, and only every second roll fires, so about one
        /// damage tick in five shows a shot.
        /// </summary>
        int shotFactor;

        public void Init(ShipData shipData, Dictionary<E_SkinState, Texture2D> skinTextures, int maxHp)
        {
            this.shipData = shipData;
            this.skinTextures = skinTextures;

            leftCanonPositions = new List<Vector3>(shipData.CanonPositions);

            MaxHp = maxHp;
            Hp = maxHp;

            // Initalize ship pss
            Vector3 tempPos = shipData.ShipPosition;
            if (isLeftPosition)
            {
                tempPos.x *= -1;
            }
            transform.localPosition = tempPos;

            // Initalize skin pos
            skinGO.transform.localScale = shipData.SkinScale;

            shipBonusGO.SetActive(false);
            boomChangeGO.SetActive(false);
            boomEndGO.SetActive(false);

            // Makes the next UpdateSkin see a state change, so the full-HP texture is applied even
            // if the earlier Hp assignment already left currSkinState at that value.
            currSkinState = E_SkinState.HP_30;

            UpdateSkin(PercentHp);
        }

        void UpdateSkin(float percentHp)
        {
            // Below 30% gives HP_30, 30% up to 70% gives HP_70, and anything else gives HP_100.
            // For example, 50 of 100 HP is 0.5, which gives HP_70.
            if (percentHp < 0.3f)
            {
                ApplySkin(E_SkinState.HP_30);
            }
            else if (percentHp < 0.7f)
            {
                ApplySkin(E_SkinState.HP_70);
            }
            else
            {
                ApplySkin(E_SkinState.HP_100);
            }

            // The skin slides from the middle position at 0 HP to the start position at full HP,
            // and the tint blends the same way.
            skinGO.transform.localPosition = Vector3.Lerp(shipData.SkinMiddlePosition, shipData.SkinStartPosition, percentHp);

            skinMR.material.color = Color.Lerp(middleColor, startColor, percentHp);
        }

        void ApplySkin(E_SkinState skinState)
        {
            // Returns early so the texture and the boom effect are only touched when the state
            // actually changes.
            if (skinState == currSkinState)
            {
                return;
            }

            skinMR.material.mainTexture = skinTextures[skinState];

            // Relies on the declaration order of E_SkinState: the boom-change sound and object
            // play only when moving to a later-declared state.
            if (skinState > currSkinState)
            {
                SingletonMonoBehaviour<AudioManager>.Instance.PlaySound("Sounds/ShipBoomChange");
                boomChangeGO.SetActive(true);
            }

            currSkinState = skinState;
        }

        public void RestoreHp()
        {
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySound("Sounds/HeartUse");

            Hp = MaxHp;
        }

        public void ShowShipBonus()
        {
            shipBonusGO.SetActive(true);

            onShipBonus?.Invoke(attack, defense);
        }

        public void SetDodge(int damage)
        {
            onDodge?.Invoke(damage);
        }

        public void SetMiss(int damage)
        {
            // A miss removes the whole dodged amount from attack in one step, which raises
            // onAttackChanged once.
            Attack -= damage;

            onMiss?.Invoke(damage);
        }

        public void ShowBuff(E_ChipType chipType)
        {
            onShowBuff?.Invoke(chipType);
        }
        public void HideBuff(E_ChipType chipType)
        {
            onHideBuff?.Invoke(chipType);
        }

        public void AddHp(int hp)
        {
            Hp += hp;
        }

        /// <summary>
        /// Each call spends attack and may show a shot, but the shot is only visual: damage is
        /// applied separately by the handler through ReceiveDamage.
        /// </summary>
        public void DealDamage(int damage)
        {
            Attack -= damage;

            if (UnityEngine.Random.value < 0.4f)
            {
                ++shotFactor;
                if (shotFactor % 2 == 0)
                {
                    Shoot();
                }
            }
        }

        void Shoot()
        {
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySound(shotSoundName);

            // Adds the skin's current height to the cannon's y, so shots come from the hull as it
            // sits at its HP-based height.
            int randIndex = UnityEngine.Random.Range(0, leftCanonPositions.Count);
            Vector3 shotPoint = leftCanonPositions[randIndex];
            shotPoint.y += skinGO.transform.localPosition.y;

            shotPoint += pivotSkinGO.transform.localPosition;

            // Removing the used cannon means each cannon fires once before any repeats.
            leftCanonPositions.RemoveAt(randIndex);
            if (leftCanonPositions.Count == 0)
            {
                leftCanonPositions.AddRange(shipData.CanonPositions);
            }

            // Show bang
            ObjectPool.Spawn(shotPrefab, transform, shotPoint);

            // Show bullet
            bool isMiss = UnityEngine.Random.value > 0.5f;

            // The start point is moved into the parent's space, where the bullet is spawned. Half
            // the shots miss and land in the water, 1.75 to 5 across and up to 2.36 back; hits
            // land 3 to 4 across and 0.3 to 0.6 high. Which way across depends on isLeftPosition.
            Vector3 fromPosition = shotPoint + transform.localPosition;
            Vector3 toPosition = Vector3.zero;
            if (isMiss)
            {
                toPosition.x = UnityEngine.Random.Range(1.75f, 5f) * (isLeftPosition ? 1 : -1);
                toPosition.z = UnityEngine.Random.Range(0f, -2.36f);
            }
            else
            {
                toPosition.x = UnityEngine.Random.Range(3f, 4f) * (isLeftPosition ? 1 : -1);
                toPosition.y = UnityEngine.Random.Range(0.3f, 0.6f);
            }

            Bullet bullet = ObjectPool.Spawn<Bullet>(bulletPrefab, transform.parent, fromPosition);

            // The lambda captures this shot's isMiss and toPosition, so the splash or ricochet
            // appears where that bullet lands.
            bullet.onAnimationEnded = () =>
            {
                if (isMiss)
                {
                    ObjectPool.Spawn(waterSplashPrefab, transform.parent, toPosition, waterSplashScale);
                }
                else
                {
                    ObjectPool.Spawn(ricochetPrefab, transform.parent, toPosition);
                }
            };
            bullet.Shoot(fromPosition, toPosition);
        }

        /// <summary>
        /// Defense soaks damage first. For example, 3 damage against defense 1 removes 2 HP and
        /// leaves defense at 0.
        /// </summary>
        public void ReceiveDamage(int damage)
        {
            if (Defense >= damage)
            {
                Defense -= damage;
            }
            else if (Defense > 0)
            {
                Hp -= damage - Defense;
                Defense = 0;
            }
            else
            {
                Hp -= damage;
            }
        }

        /// <summary>
        /// Shows a ricochet near a random cannon only once defense is gone; the water splash plays
        /// on every call.
        /// </summary>
        public void ShowRicochetAndSplash()
        {
            if (Defense == 0)
            {
                // Show ricochet
                Vector3 position = shipData.CanonPositions[UnityEngine.Random.Range(0, shipData.CanonPositions.Length)];
                position.x += UnityEngine.Random.Range(-0.1f, 0.1f);
                position.y += UnityEngine.Random.Range(-0.1f, 0.1f);

                // Spawned relative to the skin's parent, then reparented to the ship with its
                // scale reset to one.
                GameObject go = ObjectPool.Spawn(ricochetPrefab, skinGO.transform.parent, position);
                go.transform.SetParent(transform);
                go.transform.localScale = Vector3.one;
            }

            // Show water splash
            Vector3 splashPosition = Vector3.zero;
            splashPosition.x += UnityEngine.Random.Range(1.35f, -1.96f);
            splashPosition.z += UnityEngine.Random.Range(1.6f, -2.36f);
            splashPosition.y = 0f;

            ObjectPool.Spawn(waterSplashPrefab, transform, splashPosition).transform.localScale = waterSplashScale;
        }

        public void ShowWinner()
        {
        }

        public void ShowBoom()
        {
            StartCoroutine(BoomCoroutine());
        }

        /// <summary>
        /// After 1.5 s, factor rises 0.5 per unscaled second, so the sinking takes about 2 s. The
        /// position follows hideAnimationCurve from the middle to the end position, and the tint
        /// blends from the middle to the end color.
        /// </summary>
        IEnumerator BoomCoroutine()
        {
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySound("Sounds/ShipBoom");
            boomEndGO.SetActive(true);

            yield return new WaitForSecondsRealtime(1.5f);

            float factor = 0.0f;
            while (factor < 1.0f)
            {
                factor += Time.unscaledDeltaTime * 0.5f;

                skinGO.transform.localPosition = Vector3.Lerp(shipData.SkinMiddlePosition, shipData.SkinEndPosition, hideAnimationCurve.Evaluate(factor));

                skinMR.material.color = Color.Lerp(middleColor, endColor, factor);

                yield return null;
            }
        }
    }
}
