/// <summary>
/// Passes Awake, Start and Update on to TorriMexBehaviour and adds no behaviour of its own.
/// </summary>
public class Template : TorriMexBehaviour
{
      

    protected override void Awake()
    {
        base.Awake();        
    }


    protected override void Start()
    {
        base.Start();        
    }

    protected override void Update()
    {
        base.Update();
    }

}
