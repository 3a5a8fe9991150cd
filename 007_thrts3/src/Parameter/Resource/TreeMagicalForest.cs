/*
 * Six wood resource types of Tree shape that share a 32-unit clicked cube, Radius 16 and one
 * thumbnail, and differ in name and model paths. One sets a single ModelPath, four set ModelPaths
 * arrays and one sets both.
 */
namespace thrts3.Parameter.Resource
{
    /// <summary>
    /// The only tree type here that sets ModelPath and no ModelPaths.
    /// </summary>
    public class TreeMagicalForest : ResourceParameter
    {
        
        public TreeMagicalForest()
        {
            Name = "木(魔法の森)";
            Description = "木材源" + '\n';
            ThumbnailPath = "thrts3/Image/Thumbnail/WOOD.png";
            ModelPath = "thrts3/Model/RE/TREE_MAGICAL_FOREST/TREE01";
            ClickedSize = new Vector3DF(32, 32, 32);
            // Radius 16 is half the 32-unit clicked width, and every tree type here uses the same
            // pair.
            Radius = 16;
            RType = (int)ResourceType.Wood;
            Shape = ResourceShapeType.Tree;
        }
        
    }

    
    /// <summary>
    /// Gives three model variants in ModelPaths and leaves ModelPath unset in this constructor.
    /// </summary>
    public class TreePlain : ResourceParameter
    {
        
        public TreePlain()
        {
            Name = "木(平原)";
            Description = "木材源" + '\n';
            ThumbnailPath = "thrts3/Image/Thumbnail/WOOD.png";
            ModelPaths = new string[]{"thrts3/Model/RE/TREE_PLAIN/TREE01",
                                      "thrts3/Model/RE/TREE_PLAIN/TREE02",
                                      "thrts3/Model/RE/TREE_PLAIN/TREE03"};
            ClickedSize = new Vector3DF(32, 32, 32);
            Radius = 16;
            RType = (int)ResourceType.Wood;
            Shape = ResourceShapeType.Tree;
        }
        
        
    }

    
    /// <summary>
    /// Same settings as TreePlain apart from its name and its three model paths.
    /// </summary>
    public class TreeMistyLake : ResourceParameter
    {
        
        public TreeMistyLake()
        {
            Name = "木(霧の湖)";
            Description = "木材源" + '\n';
            ThumbnailPath = "thrts3/Image/Thumbnail/WOOD.png";
            ModelPaths = new string[]{"thrts3/Model/RE/TREE_MISTY_LAKE/TREE01",
                                      "thrts3/Model/RE/TREE_MISTY_LAKE/TREE02",
                                      "thrts3/Model/RE/TREE_MISTY_LAKE/TREE03"};
            ClickedSize = new Vector3DF(32, 32, 32);
            Radius = 16;
            RType = (int)ResourceType.Wood;
            Shape = ResourceShapeType.Tree;
        }
        
    }

    
    /// <summary>
    /// Registered as the "Tree" resource by YoukaiMountain.Generate. It sets both the three-entry
    /// ModelPaths and ModelPath, which repeats the first entry.
    /// </summary>
    public class TreeYoukaiMountain : ResourceParameter
    {
        
        public TreeYoukaiMountain()
        {
            Name = "木(妖怪の山)";
            Description = "木材源" + '\n';
            ThumbnailPath = "thrts3/Image/Thumbnail/WOOD.png";
            ModelPaths = new string[]{"thrts3/Model/RE/TREE_YOUKAI_MOUNTAIN/TREE01",
                                      "thrts3/Model/RE/TREE_YOUKAI_MOUNTAIN/TREE02",
                                      "thrts3/Model/RE/TREE_YOUKAI_MOUNTAIN/TREE03"};
            ModelPath = "thrts3/Model/RE/TREE_YOUKAI_MOUNTAIN/TREE01";
            ClickedSize = new Vector3DF(32, 32, 32);
            Radius = 16;
            RType = (int)ResourceType.Wood;
            Shape = ResourceShapeType.Tree;
        }
        
    }

    
    /// <summary>
    /// Three model variants, otherwise the same as the other array-based tree types.
    /// </summary>
    public class TreeBambooForest : ResourceParameter
    {
        
        public TreeBambooForest()
        {
            Name = "木(竹林)";
            Description = "木材源" + '\n';
            ThumbnailPath = "thrts3/Image/Thumbnail/WOOD.png";
            ModelPaths = new string[]{"thrts3/Model/RE/TREE_BAMBOO_FOREST/TREE01",
                                      "thrts3/Model/RE/TREE_BAMBOO_FOREST/TREE02",
                                      "thrts3/Model/RE/TREE_BAMBOO_FOREST/TREE03"};
            ClickedSize = new Vector3DF(32, 32, 32);
            Radius = 16;
            RType = (int)ResourceType.Wood;
            Shape = ResourceShapeType.Tree;
        }
        
    }

    
    /// <summary>
    /// Lists two model variants where the other array-based types list three.
    /// </summary>
    public class TreeHell : ResourceParameter
    {
        
        public TreeHell()
        {
            Name = "木(地獄)";
            Description = "木材源" + '\n';
            ThumbnailPath = "thrts3/Image/Thumbnail/WOOD.png";
            ModelPaths = new string[]{"thrts3/Model/RE/TREE_HELL/TREE01",
                                      "thrts3/Model/RE/TREE_HELL/TREE02"};
            ClickedSize = new Vector3DF(32, 32, 32);
            Radius = 16;
            RType = (int)ResourceType.Wood;
            Shape = ResourceShapeType.Tree;
        }
        
    }
    
}
