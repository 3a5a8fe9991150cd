namespace thrts3.Parameter.Effect
{
    public class UI_MOUSE_MARKER_LEFT : EffectParameter
    {
        public UI_MOUSE_MARKER_LEFT()
        {
            EffectPath = Common.ResPath + "Effect/UI_MOUSE_MARKER_LEFT.efk";
        }
    }

    public class UI_MOUSE_MARKER_RIGHT : EffectParameter
    {
        public UI_MOUSE_MARKER_RIGHT()
        {
            EffectPath = Common.ResPath + "Effect/UI_MOUSE_MARKER_RIGHT.efk";
        }
    }

    public class STORY_SMOKE : EffectParameter
    {
        public STORY_SMOKE()
        {
            Name = "煙(ストーリー用)";
            EffectPath = Common.ResPath + "Effect/STORY_SMOKE.efk";
        }
    }

    public class UNIT_CREATED : EffectParameter
    {
        public UNIT_CREATED()
        {
            EffectPath = Common.ResPath + "Effect/UNIT_CREATED.efk";
        }
    }
    public class BUILDING_CREATED : EffectParameter
    {
        public BUILDING_CREATED()
        {
            EffectPath = Common.ResPath + "Effect/BUILDING_CREATED.efk";
        }
    }


    /*################
     * 弾エフェクト
     ################*/


    public class BULLET_REIMU : EffectParameter
    {
        public BULLET_REIMU()
        {
            EffectPath = Common.ResPath + "Effect/BULLET_REIMU.efk";
        }
    }

    public class BULLET_MARISA : EffectParameter
    {
        public BULLET_MARISA()
        {
            EffectPath = Common.ResPath + "Effect/BULLET_MARISA.efk";
            Scale = 0.5f;
        }
    }

    public class BULLET_ALICE : EffectParameter
    {
        public BULLET_ALICE()
        {
            EffectPath = Common.ResPath + "Effect/BULLET_ALICE.efk";
        }
    }


    public class BULLET_ARCHER_FAIRLY : EffectParameter
    {
        public BULLET_ARCHER_FAIRLY()
        {
            EffectPath = Common.ResPath + "Effect/BULLET_ARCHER_FAIRLY.efk";
        }
    }


    public class BULLET_SCOUT_FAIRY : EffectParameter
    {
        public BULLET_SCOUT_FAIRY()
        {
            EffectPath = Common.ResPath + "Effect/BULLET_SCOUT_FAIRY.efk";
        }
    }


    public class BULLET_WING_FAIRY : EffectParameter
    {
        public BULLET_WING_FAIRY()
        {
            EffectPath = Common.ResPath + "Effect/BULLET_WING_FAIRY.efk";
        }
    }

    public class BULLET_SHANGHAI_DOLL : EffectParameter
    {
        public BULLET_SHANGHAI_DOLL()
        {
            EffectPath = Common.ResPath + "Effect/BULLET_SHANGHAI_DOLL.efk";
        }
    }

    public class BULLET_GRIMOIRE_MORTAR : EffectParameter
    {
        public BULLET_GRIMOIRE_MORTAR()
        {
            EffectPath = Common.ResPath + "Effect/BULLET_GRIMOIRE_MORTAR.efk";
        }
    }

    public class BULLET_GRIMOIRE_BATTERINGRAM : EffectParameter
    {
        public BULLET_GRIMOIRE_BATTERINGRAM()
        {
            EffectPath = Common.ResPath + "Effect/BULLET_GRIMOIRE_BATTERINGRAM.efk";
        }
    }

    /*################
     * 攻撃エフェクト
     ################*/
    public class ATTACK_LANCER_FAILY : EffectParameter
    {
        public ATTACK_LANCER_FAILY()
        {
            EffectPath = Common.ResPath + "Effect/ATTACK_LANCER_FAILY.efk";
        }
    }

    public class ATTACK_CAVALRY_FAIRLY : EffectParameter
    {
        public ATTACK_CAVALRY_FAIRLY()
        {
            EffectPath = Common.ResPath + "Effect/ATTACK_CAVALRY_FAIRLY.efk";
        }
    }

    public class ATTACK_SCOUT_FAIRY : EffectParameter
    {
        public ATTACK_SCOUT_FAIRY()
        {
            EffectPath = Common.ResPath + "Effect/ATTACK_SCOUT_FAIRY.efk";
        }
    }

    public class ATTACK_TOOL_SWORD : EffectParameter
    {
        public ATTACK_TOOL_SWORD()
        {
            EffectPath = Common.ResPath + "Effect/ATTACK_TOOL_SWORD.efk";
        }
    }





    /*################
     * 当たり判定エフェクト
     ################*/
    public class HIT_SMALL_RED : EffectParameter
    {
        public HIT_SMALL_RED()
        {
            EffectPath = Common.ResPath + "Effect/HIT_SMALL_RED.efk";
        }
    }

    public class HIT_SMALL_BLUE : EffectParameter
    {
        public HIT_SMALL_BLUE()
        {
            EffectPath = Common.ResPath + "Effect/HIT_SMALL_BLUE.efk";
        }
    }

    public class HIT_SMALL_AQUA : EffectParameter
    {
        public HIT_SMALL_AQUA()
        {
            EffectPath = Common.ResPath + "Effect/HIT_SMALL_AQUA.efk";
        }
    }

    public class HIT_SMALL_GREEN : EffectParameter
    {
        public HIT_SMALL_GREEN()
        {
            EffectPath = Common.ResPath + "Effect/HIT_SMALL_GREEN.efk";
        }
    }
}
