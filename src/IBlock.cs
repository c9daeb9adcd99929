/// <summary>
/// Block input contract with drag, drag-release and click callbacks.
/// </summary>
public interface IBlock
    {

        void OnDragBlock();



        void OnDragRealse();



        void OnClick();

    }
