// The battle's prefabs, as the code loads or spawns them: enemies (Prefabs/enemy), balls (Prefabs/Ball),
// bullets (Prefabs/Bullets), drops (Prefabs/Drops), effects (Prefabs/VFX), HUD pieces (Prefabs/GUI) and
// backgrounds (Prefabs/Backgrounds). Art is left out: a model is an object with its Animator.
using System;
using UnityEngine;
using UnityEngine.UI;
using CoCoCatGame;

namespace Example
{
    /// <summary>
    /// Registers a builder for each battle prefab with EngineHost under its resource path; Load
    /// then fetches a prefab by path with Resources.Load, and the builders call it themselves when
    /// one prefab needs another (effects inside balls, bullets and beams).
    /// </summary>
    public static class StagePrefabs
    {
        /// <summary>
        /// Each prefix ends in a slash, so a key is prefix plus name: Enemy + "enemyRobot" gives
        /// "Prefabs/enemy/enemyRobot".
        /// </summary>
        public const string Enemy = "Prefabs/enemy/";
        public const string Ball = "Prefabs/Ball/";
        public const string Bullet = "Prefabs/Bullets/";
        public const string Drop = "Prefabs/Drops/";
        public const string Vfx = "Prefabs/VFX/";
        public const string Gui = "Prefabs/GUI/";

        // The staff stage's credits (stage 65534), each a still enemy.
        private static readonly string[] Staff = { "LP", "P1", "P2", "P3", "Planner", "Director", "LA", "2D1", "2D2", "3D1", "3D2",
            "EXEPD1", "EXEPD2", "SE", "BGM", "UI", "Sound", "TH0", "ST0", "ST1", "ST2", "ST3", "ST4", "ST5", "ST6", "SZ2D1", "SZ2D2",
            "SZDev1", "SZDev2" };

        /// <summary>
        /// Only builder delegates are handed over here; the Load calls inside them, such as
        /// VFX_BulletHit for bullets, run whenever a builder runs.
        /// </summary>
        public static void Register()
        {
            // Effects first: the other prefabs hold them in their fields.
            foreach (string name in new[] { "VFX_Transport", "VFX_Glass_Break", "VFX_HitEnemy", "VFX_HitEnemyCritical", "VFX_BulletHit", "VFX_BeamHit" })
            {
                // A foreach variable is a fresh variable on each pass, so each of the six lambdas
                // keeps its own name.
                Register(Vfx + name, () => Effect(name, true));
            }
            Register(Vfx + "VFX_BallDie", () => Effect("VFX_BallDie", true));
            // With shortLived false the ghost and bomb explosion get no SelfDestroyCoroutine; the
            // scripts listed after the flag are added to the root in the order given.
            Register(Vfx + "VFX_Ghost", () => Effect("VFX_Ghost", false, typeof(GhostAnimation)));
            Register(Vfx + "VFX_BombExplosion", () => Effect("VFX_BombExplosion", false, typeof(VFX_Explosion), typeof(unTimeScaledParticle)));
            Register(Vfx + "VFX_FairyRange", () => Effect("VFX_FairyRange", true, typeof(unTimeScaledParticle)));

            // These run in sequence after the effects, and each registers its own group of paths.
            RegisterGui();
            RegisterBullets();
            RegisterEnemies();
            RegisterBalls();
            RegisterDrops();
            // Four backgrounds, Background_0 to Background_3, since the bound is inclusive.
            for (int i = 0; i <= 3; i++)
            {
                // The copy is needed because a for variable is shared by every pass: without it
                // each lambda would read i after the loop, that is 4, and build a Background_4.
                int n = i;
                Register("Prefabs/Backgrounds/Background_" + n, () => Background(n));
            }
        }

        public static GameObject Load(string path)
        {
            // The as cast gives null both for a missing path and for an asset that is not a
            // GameObject.
            return Resources.Load(path) as GameObject;
        }

        private static void Register(string path, Func<GameObject> build)
        {
            EngineHost.RegisterPrefab(path, build);
        }

        // A 3D object at a '/' path under root, made where missing.
        private static GameObject Part(GameObject root, string path)
        {
            // Walks the path one segment at a time, looking only among the direct children of the
            // current object and creating a child where none matches; "model/beam" on an enemy
            // finds the existing model and adds beam under it.
            Transform at = root.transform;
            foreach (string part in path.Split('/'))
            {
                Transform next = at.Find(part);
                at = next != null ? next : Kit.Obj(part, at).transform;
            }
            return at.gameObject;
        }

        private static T Add<T>(GameObject root, string path) where T : Component
        {
            // A null path means the root itself. An existing component is returned rather than
            // duplicated, so later calls on the same path reuse what is there: Add<Renderer>(go,
            // "bulletCore") in BulletBody and Particles(go, "bulletCore") for the punch bullet
            // share one bulletCore child.
            GameObject go = path == null ? root : Part(root, path);
            T c = go.GetComponent<T>();
            return c != null ? c : go.AddComponent<T>();
        }

        private static void Particles(GameObject root, string path)
        {
            // Both calls go through Add, so a path that already holds either component keeps it
            // and gets only what it lacks.
            Add<ParticleSystem>(root, path);
            Add<Renderer>(root, path);
        }

        private static T Trigger<T>(GameObject go) where T : Collider
        {
            // Every collider made here is a trigger, so it reports overlaps without blocking
            // movement.
            T c = go.AddComponent<T>();
            c.isTrigger = true;
            return c;
        }

        private static void Body(GameObject go)
        {
            // Kinematic and without gravity, the body is moved only by the scripts and not by
            // physics forces.
            Rigidbody rb = go.AddComponent<Rigidbody>();
            rb.isKinematic = true;
            rb.useGravity = false;
        }

        // ---- effects ----

        // Short effects put themselves back in the pool, or go if no pool made them (SelfDestroyCoroutine).
        private static GameObject Effect(string name, bool shortLived, params Type[] scripts)
        {
            // The particle system and renderer sit on the root object itself (null path), not on a
            // child.
            GameObject go = Kit.Obj(name);
            Particles(go, null);
            foreach (Type t in scripts)
            {
                go.AddComponent(t);
            }
            if (shortLived)
            {
                // The same 0.5 timer serves all eight short-lived effects: the six in the loop,
                // VFX_BallDie and VFX_FairyRange.
                go.AddComponent<SelfDestroyCoroutine>().destroyTimer = 0.5f;
            }
            return go;
        }

        // ---- HUD pieces ----

        private static void RegisterGui()
        {
            Register(Gui + "DamageLabel", () =>
            {
                // The label is a UI object whose children are Number and, under it, Critical.
                GameObject go = Kit.UI("DamageLabel");
                // Each kind's trigger floats the label up; the clip ends in FadeOutLabel, which fades and recycles it.
                // A staff name stays until the credits take it away (Trigger_StaffFade, recycled by the script).
                RuntimeAnimatorController floating = new RuntimeAnimatorController().AddState("Idle")
                    .AddState("Float", Kit.Clip(0.8f, Kit.Event(0.8f, "FadeOutLabel")));
                // All five kinds share one Float state; they differ only in the trigger name the
                // label is given.
                foreach (string kind in new[] { "Normal", "Critical", "Skill", "Heal", "Item" })
                {
                    floating.AddTransition(kind, "Float");
                }
                Kit.Animator(go.transform, "", floating);
                DamageLabelControl label = go.AddComponent<DamageLabelControl>();
                // Colours are RGB in 0..1: critical (1, 0.8, 0) is an orange yellow, skill (1,
                // 0.4, 0.1) an orange, SP (0, 1, 1) cyan and fever (1, 0, 1) magenta.
                label.NORMAL_COLOR = Color.white;
                label.CRITICAL_COLOR = new Color(1f, 0.8f, 0f);
                label.HEAL_COLOR = Color.green;
                label.SKILL_COLOR = new Color(1f, 0.4f, 0.1f);
                label.SP_COLOR = new Color(0f, 1f, 1f);
                label.FEVER_COLOR = new Color(1f, 0f, 1f);
                label.LVUP_COLOR = Color.yellow;
                label.SPEEDUP_COLOR = Color.blue;
                Kit.Text(go.transform, "Number");
                // The Critical text is a child of Number and is built with the text "Critical!".
                Kit.Text(go.transform, "Number/Critical", "Critical!");
                return go;
            });
            // Both indicators come from the same Bar builder and differ only in their object name.
            Register(Gui + "EnemyIndicator", () => Bar("EnemyIndicator"));
            Register(Gui + "EnemyBossIndicator", () => Bar("EnemyBossIndicator"));
            Register(Gui + "BossIndicator", () =>
            {
                GameObject go = Kit.UI("BossIndicator");
                go.AddComponent<Image>();
                // Unlike the bars, the boss indicator has an Image on its root and no HP_Quantity
                // child.
                go.AddComponent<BossIndicator>();
                return go;
            });
        }

        private static GameObject Bar(string name)
        {
            // EnemyIndicatorControl sits on the root, and the HP_Quantity Image is its only child.
            GameObject go = Kit.UI(name);
            go.AddComponent<EnemyIndicatorControl>();
            Kit.Add<Image>(go.transform, "HP_Quantity");
            return go;
        }

        // ---- bullets ----

        private static void RegisterBullets()
        {
            // Each of these three bullets is only the shared body with its own EnemyBulletBase
            // kind.
            Register(Bullet + "EnemyBullet01", () => BulletBody<EnemyBullet01>("EnemyBullet01"));
            Register(Bullet + "EnemyBullet03", () => BulletBody<EnemyBullet03>("EnemyBullet03"));
            Register(Bullet + "EnemyBullet04", () => BulletBody<EnemyBullet04>("EnemyBullet04"));
            Register(Bullet + "EnemyBulletDrill", () =>
            {
                GameObject go = BulletBody<EnemyBulletDrill>("EnemyBulletDrill");
                // Part finds the bulletCore that BulletBody made and adds blackcatdrill beneath
                // it.
                Part(go, "bulletCore/blackcatdrill");
                return go;
            });
            Register(Bullet + "EnemyBulletPunch", () =>
            {
                GameObject go = BulletBody<EnemyBulletPunch>("EnemyBulletPunch");
                // The material is loaded from Resources when this builder runs, and reflectBall is
                // set to true on the same component BulletParts added.
                go.GetComponent<EnemyBulletPunch>().redCoreMat = Resources.Load<Material>("Materials/RedCore");
                go.GetComponent<EnemyBulletPunch>().reflectBall = true;
                // bulletCore already holds a Renderer from BulletBody, so Add reuses it and only
                // the ParticleSystem is new.
                Particles(go, "bulletCore");
                Particles(go, "bulletCore/OrbitCenter1/ParticleCenter/Moon");
                Particles(go, "bulletCore/OrbitCenter2/ParticleCenter/Moon");
                Particles(go, "bulletCore/ghostFire");
                Particles(go, "bulletCore/ghostFire2");
                return go;
            });
            Register(Bullet + "EnemyBulletSmoke", () =>
            {
                // Built by hand rather than through BulletBody, so cat_head, not bulletCore, is
                // made first.
                GameObject go = Kit.Obj("EnemyBulletSmoke");
                Add<Renderer>(go, "cat_head");
                Add<Animator>(go, "cat_head");
                Particles(go, "Core");
                Particles(go, "bubble");
                BulletParts<EnemyBulletSmoke>(go);
                // Last, particles go on the root itself, beside the bullet script and trigger.
                Particles(go, null);
                return go;
            });
        }

        private static GameObject BulletBody<T>(string name) where T : EnemyBulletBase
        {
            // bulletCore is created before BulletParts runs, which makes it the bullet's first
            // child.
            GameObject go = Kit.Obj(name);
            Add<Renderer>(go, "bulletCore");
            BulletParts<T>(go);
            return go;
        }

        // The first child is the bullet's core (EnemyBulletBase.bulletTr).
        private static void BulletParts<T>(GameObject go) where T : EnemyBulletBase
        {
            go.tag = "tag_enemy_bullet";
            // The hit effect is loaded at build time, so VFX_BulletHit has to be registered by
            // then.
            go.AddComponent<T>().vfx_hit = Load(Vfx + "VFX_BulletHit");
            // A trigger sphere of radius 2 on the root is the bullet's hit area.
            Trigger<SphereCollider>(go).radius = 2f;
        }

        // ---- enemies ----

        private static void RegisterEnemies()
        {
            // The models' controllers, by the commands each kind's AI gives: the black cat's and its clones' taunt is a
            // roar, and only the black cat prepares its skill.
            RuntimeAnimatorController fighter = FoeController(true, true, true);
            // Arguments are move, attack, taunt, skill, roar: the armour adds Skill to the
            // fighter's states, the black cat and clone add a roaring Taunt, and the funnel has
            // Move and no Attack or Taunt.
            RuntimeAnimatorController armour = FoeController(true, true, true, true);
            // SkillPrepare has no clip, and only the black cat's controller holds it.
            RuntimeAnimatorController blackCat = FoeController(true, true, true, true, true).AddState("SkillPrepare");
            RuntimeAnimatorController clone = FoeController(true, true, true, true, true);
            RuntimeAnimatorController funnel = FoeController(true, false, false);
            Foe<EnemyLittleUFO, EnemyAILittleUFO>("enemyLittleUFO", fighter);
            Foe<EnemyRecoverLittleUFO, EnemyAIRecoverLittleUFO>("enemyRecoverLittleUFO", fighter);
            foreach (string name in new[] { "enemyBeamLittleUFO", "enemyBeamLittleUFOBoss" })
            {
                // Both beam UFOs, the boss one included, get a beam with isBoss false.
                Foe<EnemyBeamLittleUFO, EnemyAIBeamLittleUFO>(name, fighter, go => Beam(go, false));
            }
            // The empty and "Boss" suffixes give two prefabs per kind, enemyRobot and
            // enemyRobotBoss for example: sixteen in all.
            foreach (string suffix in new[] { "", "Boss" })
            {
                Foe<EnemyRobot, EnemyAIRobot>("enemyRobot" + suffix, fighter);
                Foe<EnemyPoisonRobot, EnemyAIPoisonRobot>("enemyPoisonRobot" + suffix, fighter);
                Foe<EnemySteelRobot, EnemyAISteelRobot>("enemySteelRobot" + suffix, fighter, WeakPoint);
                // The punch robot reuses the plain robot's classes and differs only in firing
                // EnemyBulletPunch.
                Foe<EnemyRobot, EnemyAIRobot>("enemyPunchRobot" + suffix, fighter,
                    go => go.GetComponent<EnemyBase>().bulletPrefabNames = new[] { "EnemyBulletPunch" });
                Foe<EnemyBattleArmor, EnemyAIBattleArmor>("enemyBattleArmor" + suffix, armour);
                Foe<EnemyChemicalBattleArmor, EnemyAIChemicalBattleArmor>("enemyChemicalBattleArmor" + suffix, armour);
                // The commander uses the fighter controller, so unlike the other battle armours it
                // has no Skill state.
                Foe<EnemyCommanderBattleArmor, EnemyAICommanderBattleArmor>("enemyCommanderBattleArmor" + suffix, fighter);
                Foe<EnemySteelBattleArmor, EnemyAISteelBattleArmor>("enemySteelBattleArmor" + suffix, armour, WeakPoint);
            }
            Foe<EnemyBlackCat, EnemyAIBlackCat>("enemyBlackCat", blackCat);
            Foe<EnemyBlackCatClone, EnemyAIBlackCatClone>("enemyBlackCatClone", clone);
            Foe<EnemyBlackCatDummy, EnemyAIBlackCatDummy>("enemyBlackCatDummy", fighter);
            // The soldier is a second prefab built from the dummy's body and AI.
            Foe<EnemyBlackCatDummy, EnemyAIBlackCatDummy>("enemyBlackCatSoldier", fighter);
            Foe<EnemyBlackCatBlock, EnemyAIBlackCatBlock>("enemyBlackCatDummyBlock", fighter);
            // The chicken can move and taunt but has no Attack state.
            Foe<EnemyChicken, EnemyAIChick>("enemyChicken", FoeController(true, false, true));
            Foe<EnemyBossFunnel, EnemyAIBossFunnel>("enemyBossFunnel", funnel);
            // The boss UFO comes in and sends out its funnels, then idles. Its attack's BossUFOAttack fires the huge beam,
            // and TriggerAttack3End (AnimeEventReceiver, 2 s later) ends it. Its dome's glass breaks as it dies.
            RuntimeAnimatorController boss = Dies(new RuntimeAnimatorController()
                .AddState("Appear", Kit.Clip(1f, Kit.Event(0.5f, "TakeoverBossFunnel")), "Idle").AddState("Idle")
                .AddState("Attack", Kit.Clip(1f, Kit.Event(0.5f, "BossUFOAttack"))).AddTransition("TriggerAttack3End", "Idle", "Attack"),
                Kit.Clip(1f, Kit.Event(0.5f, "avoidAnimationDieUFO"), Kit.Event(1f, "OnEnemyDied")));
            // The three boss UFOs share one controller and the funnel controller; BossUFO adds the
            // beam and funnels.
            Foe<EnemyBossUFO, EnemyAIBossUFO>("enemyBossUFO", boss, go => BossUFO(go, funnel));
            Foe<EnemyBossUFO1, EnemyAIBossUFO1>("enemyBossUFO1", boss, go => BossUFO(go, funnel));
            Foe<EnemyBossUFO2, EnemyAIBossUFO2>("enemyBossUFO2", boss, go => BossUFO(go, funnel));
            // With every flag false the controller holds only Idle and Die, with IsDying and
            // StopMove.
            RuntimeAnimatorController still = FoeController(false, false, false);
            foreach (string name in Staff)
            {
                // The key joins the prefix and the name: "LP" becomes
                // "Prefabs/enemy/enemyStaffLP", one prefab for each of the 29 names.
                Foe<EnemySimpleObject, EnemyAISimpleObject>("enemyStaff" + name, still);
            }
            Register(Enemy + "WhiteObstacle", () =>
            {
                // The obstacle has a tag, a trigger box and a MeshRenderer, but no body, scripts
                // or Animator.
                GameObject go = Kit.Obj("WhiteObstacle");
                go.tag = "tag_boxobstacle";
                Trigger<BoxCollider>(go);
                go.AddComponent<MeshRenderer>();
                return go;
            });
        }

        /// <summary>
        /// The builder captures the name, controller and extra step; extra runs on the finished
        /// enemy, after the body and AI exist, so it can reach them with GetComponent.
        /// </summary>
        private static void Foe<TBody, TAi>(string name, RuntimeAnimatorController controller, Action<GameObject> extra = null) where TBody : EnemyBase where TAi : EnemyAIBase
        {
            Register(Enemy + name, () =>
            {
                GameObject go = FoeBody(name, typeof(TBody), typeof(TAi), controller);
                if (extra != null)
                {
                    extra(go);
                }
                return go;
            });
        }

        // An enemy: its EnemyBase kind and AI, a trigger capsule tagged tag_enemy (a kinematic body, so that
        // enemies also touch each other), and the "model" whose Animator the AI reads and whose animation
        // events AnimeEventReceiver passes on.
        private static GameObject FoeBody(string name, Type body, Type ai, RuntimeAnimatorController controller)
        {
            // Tag and scripts go on the root; the capsule is 4 in radius and 10 high.
            GameObject go = Kit.Obj(name);
            go.tag = "tag_enemy";
            go.AddComponent(body);
            go.AddComponent(ai);
            CapsuleCollider capsule = Trigger<CapsuleCollider>(go);
            capsule.radius = 4f;
            capsule.height = 10f;
            Body(go);
            // The Animator, event receiver and MeshRenderer all sit on one model child; Add makes
            // model on the first call and finds it after.
            Add<Animator>(go, "model").runtimeAnimatorController = controller;
            Add<AnimeEventReceiver>(go, "model");
            Add<MeshRenderer>(go, "model");
            return go;
        }

        // A model's controller: the states EnemyBase plays by name, Idle first (the AI acts only from it; a stun's StopMove
        // brings it back), and EnemyBase puts Idle back when an action's time is up. The Attack clip fires the shot, the
        // Skill clip casts the skill, the black cat's Taunt roars, and the Die clip (IsDying) ends the death.
        private static RuntimeAnimatorController FoeController(bool move, bool attack, bool taunt, bool skill = false, bool roar = false)
        {
            // States are added in a fixed order, Idle first; each later one appears only when its
            // flag is set.
            RuntimeAnimatorController c = new RuntimeAnimatorController().AddState("Idle");
            if (move)
            {
                c.AddState("Move");
            }
            if (attack)
            {
                c.AddState("Attack", Kit.Clip(1f, Kit.Event(0.6f, "GenerateAttackBullet")));
            }
            if (taunt)
            {
                // Without roar the Taunt state is added with a null clip; with it, a 1.5 s clip
                // fires GenerateRoarVFX at 0.5 s.
                c.AddState("Taunt", roar ? Kit.Clip(1.5f, Kit.Event(0.5f, "GenerateRoarVFX")) : null);
            }
            if (skill)
            {
                c.AddState("Skill", Kit.Clip(1.5f, Kit.Event(1f, "LaunchSkill")));
            }
            // The ordinary death clip fires OnEnemyDied at its end, 1 s in.
            return Dies(c, Kit.Clip(1f, Kit.Event(1f, "OnEnemyDied")));
        }

        private static RuntimeAnimatorController Dies(RuntimeAnimatorController c, AnimationClip die)
        {
            // Adds the Die state with the given clip and two triggers: IsDying into Die and
            // StopMove back to Idle. The boss passes its own die clip through here.
            return c.AddState("Die", die).AddTransition("IsDying", "Die").AddTransition("StopMove", "Idle");
        }

        // The steel kinds' armour halves hits on the body; their back is a weak point (tag_weakpoint).
        private static void WeakPoint(GameObject go)
        {
            // The weak point is a separate tagged child with its own trigger, so hits on it can be
            // told apart from hits on the body capsule.
            GameObject weak = Part(go, "weakpoint");
            weak.tag = "tag_weakpoint";
            // At z -4 its centre lies on the rim of the body capsule, whose radius is 4, on the
            // local back side.
            weak.transform.localPosition = new Vector3(0f, 0f, -4f);
            Trigger<CapsuleCollider>(weak).radius = 1.5f;
        }

        private static void Beam(GameObject go, bool boss)
        {
            // The beam lives under the model; its LineRenderer starts off, and the hit effect is
            // loaded when the enemy is built.
            GameObject beam = Part(go, "model/beam");
            beam.AddComponent<LineRenderer>().enabled = false;
            VFXBeam vfx = beam.AddComponent<VFXBeam>();
            vfx.isBoss = boss;
            vfx.hitVFX = Load(Vfx + "VFX_BeamHit");
        }

        // The boss UFO carries its three funnels, asleep until its TakeoverFunnel event sends them out. Its attack
        // lasts through the huge beam.
        private static void BossUFO(GameObject go, RuntimeAnimatorController funnelController)
        {
            // Set on the EnemyBase kind already on the root before the beam and funnels are added.
            go.GetComponent<EnemyBase>().ATTACK_CHARGE_TIME = 3f;
            Beam(go, true);
            for (int i = 1; i <= 3; i++)
            {
                // Built with FoeBody directly, so these funnels are parts of the boss and not
                // registered prefabs.
                GameObject funnel = FoeBody("Funnel" + i, typeof(EnemyBossFunnel), typeof(EnemyAIBossFunnel), funnelController);
                // Part makes Funnels on the first pass and finds it on the next two; false keeps
                // the funnel's local values, so the position below is relative to Funnels.
                funnel.transform.SetParent(Part(go, "Funnels").transform, false);
                // For i = 1, 2, 3 the x is (i - 2) * 10, that is -10, 0 and 10, all at z -6.
                funnel.transform.localPosition = new Vector3((i - 2) * 10f, 0f, -6f);
                funnel.SetActive(false);
            }
            // The model parts the share picture hides.
            foreach (string part in new[] { "blackcatUfo1", "blackcatUfo2", "blackcatUfo3", "blackcatUfo4", "ufoBoss:ufoBoss/ufoBoss:aOnlyGrp" })
            {
                // Only '/' splits a path, so "ufoBoss:ufoBoss/ufoBoss:aOnlyGrp" makes two nested
                // children with the colons kept in their names.
                Part(go, "model/" + part);
            }
        }

        // ---- balls ----

        private static void RegisterBalls()
        {
            // Rocket, Magnet and the ninja balls use the base BallCtrl; the others get their own
            // BallCtrl kind.
            Register(Ball + "Ball", () => BallBody<CloneBallCtrl>("Ball"));
            Register(Ball + "BombBall", () =>
            {
                GameObject go = BallBody<BombBallCtrl>("BombBall");
                GameObject fx = Load(Vfx + "VFX_BombExplosion");
                // All six slots hold the same loaded prefab.
                go.GetComponent<BombBallCtrl>().bombEffect = new[] { fx, fx, fx, fx, fx, fx };
                return go;
            });
            Register(Ball + "SlowBall", () => BallBody<ChaosBallCtrl>("SlowBall"));
            Register(Ball + "DrillBall", () =>
            {
                GameObject go = BallBody<DrillBallCtrl>("DrillBall");
                Particles(go, "VFX_Drill/Spin");
                return go;
            });
            Register(Ball + "RocketBall", () => BallBody<BallCtrl>("RocketBall"));
            Register(Ball + "FairyBall", () =>
            {
                GameObject go = BallBody<FairyBallCtrl>("FairyBall");
                GameObject fx = Load(Vfx + "VFX_FairyRange");
                // Three references to the one FairyRange effect; the Range child gets its own
                // Animator.
                go.GetComponent<FairyBallCtrl>().skillParticle = new[] { fx, fx, fx };
                Add<Animator>(go, "VFXSkill/Range");
                return go;
            });
            Register(Ball + "MagnetBall", () => BallBody<BallCtrl>("MagnetBall"));
            Register(Ball + "FighterBall", () =>
            {
                GameObject go = BallBody<FighterBallCtrl>("FighterBall");
                // ball/ball already exists from BallBody, so Part finds it and the Animator and
                // both hands' flames go beneath it.
                Add<Animator>(go, "ball/ball");
                Particles(go, "ball/ball/hand_L/Flame");
                Particles(go, "ball/ball/hand_R/Flame");
                return go;
            });
            for (int i = 1; i <= 3; i++)
            {
                // The name is declared inside the loop body, so each lambda gets its own:
                // ninjaBall1, ninjaBall2, ninjaBall3.
                string name = "ninjaBall" + i;
                Register(Ball + name, () => BallBody<BallCtrl>(name));
            }
        }

        // A ball: its BallCtrl kind with BallFXControl and the effect children they look up, a kinematic body
        // with a trigger sphere (it is what meets enemies, bullets and drops), and an Animator.
        private static GameObject BallBody<T>(string name) where T : BallCtrl
        {
            GameObject go = Kit.Obj(name);
            T ball = go.AddComponent<T>();
            // The inspector's value: the skill level follows SP.
            ball.debugSkillLevel = -1;
            // All three effects are loaded when the ball is built, so their VFX prefabs must be
            // registered by then.
            ball.HitEffect = Load(Vfx + "VFX_HitEnemy");
            ball.HitEffectCritical = Load(Vfx + "VFX_HitEnemyCritical");
            ball.DieVFXPrefab = Load(Vfx + "VFX_BallDie");
            // The FX control starts paused.
            go.AddComponent<BallFXControl>().isPaused = true;
            go.AddComponent<Animator>();
            Body(go);
            Trigger<SphereCollider>(go).radius = 3f;
            Add<MeshRenderer>(go, "ball");
            Add<MeshRenderer>(go, "ball/ball");
            // All three trails start disabled.
            Add<TrailRenderer>(go, "tail").enabled = false;
            Add<TrailRenderer>(go, "speedTail").enabled = false;
            Add<TrailRenderer>(go, "attackTail").enabled = false;
            Particles(go, "BallAura");
            // The skill-charge and shadow children are built inactive.
            Part(go, "VFX_SkillCharge").SetActive(false);
            Add<unTimeScaledParticle>(go, "VFX_SkillRelease");
            Particles(go, "VFX_SkillRelease/Burst");
            // VFX_StrikeBall is made here and reused by the Particles call below.
            Add<VFXBallStrike>(go, "VFX_StrikeBall");
            Particles(go, "VFX_StrikeBall");
            Particles(go, "VFX_SpeedUp");
            Particles(go, "VFX_SpeedUp/SpeedUpAura");
            Part(go, "shadow").SetActive(false);
            return go;
        }

        // ---- drops ----

        private static void RegisterDrops()
        {
            // Each drop carries the item class of its name.
            foreach (Type type in new[] { typeof(ItemRecover), typeof(ItemPowerUp), typeof(ItemFever), typeof(ItemSp), typeof(ItemHaste) })
            {
                // The key is the class name: ItemRecover gives "Prefabs/Drops/ItemRecover", and
                // the drop object has the same name.
                Type item = type;
                string n = type.Name;
                Register(Drop + n, () =>
                {
                    GameObject go = Kit.Obj(n);
                    go.tag = "tag_drop_item";
                    go.AddComponent(item);
                    // Each drop gets a tag, its item class and a trigger sphere of radius 3, the
                    // same radius as a ball's.
                    Trigger<SphereCollider>(go).radius = 3f;
                    // The pick-up clip: Trigger_Get (the ball took it) spawns its effect, which uses the item and
                    // removes the drop.
                    Kit.Animator(Part(go, "item").transform, "", new RuntimeAnimatorController().AddState("Idle")
                        .AddState("Get", Kit.Clip(0.5f, Kit.Event(0f, "SpawnItemVFX"))).AddTransition("Trigger_Get", "Get"));
                    // The receiver shares the item child with the pick-up Animator, which Part
                    // made just above.
                    Add<ItemAnimationReceiver>(go, "item");
                    Particles(go, "item/VFX_Item");
                    // VFX_Item carries particles but is built inactive.
                    Part(go, "item/VFX_Item").SetActive(false);
                    Add<SpriteRenderer>(go, "shadowsprite");
                    return go;
                });
            }
        }

        // ---- backgrounds ----

        // Three scrolling parts and no Animator, so BackgroundMovementAnimation moves them itself.
        private static GameObject Background(int n)
        {
            GameObject go = Kit.Obj("Background_" + n);
            // Every background starts at (0, -20, 150), whatever its number.
            go.transform.position = new Vector3(0f, -20f, 150f);
            BackgroundMovementAnimation anim = go.AddComponent<BackgroundMovementAnimation>();
            // Speeds run from 8 to 12; bounds are -120..120 in x and -10..30 in y.
            anim.speedMin = 8f;
            anim.speedMax = 12f;
            anim.leftBound = -120f;
            anim.rightBound = 120f;
            anim.downBound = -10f;
            anim.upBound = 30f;
            for (int i = 1; i <= 3; i++)
            {
                // The three parts sit 60 apart: x = i * 60 - 120 gives -60, 0 and 60, each at y
                // 10.
                Add<SpriteRenderer>(go, "part_" + i).transform.localPosition = new Vector3(i * 60f - 120f, 10f, 0f);
            }
            return go;
        }
    }
}
