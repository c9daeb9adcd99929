/*
 * Keeps a border object pinned to the top or bottom edge of an orthographic camera's view while
 * that camera moves or zooms. SetOffSet must be called before Begin, because Begin uses X and Y to
 * place the object and build its drop-in tween. Begin stores the followed camera transform, plays
 * the tween and sets the follow flag. Update then repositions the border and its vernier while the
 * flag is set, and Stop clears it.
 */
using UnityEngine;

public class BalanceBorder : MonoBehaviour {
    public TweenPosition tweenP;
    public GameObject lineObj;
    public Transform vernier;
    public bool UP;
    private bool begin = false;
    private float X;
    private float Y;

    private Transform camaretTran;//主题相机的位置

    private Camera _mainCamera;

    private float size;

    void Start () {
        _mainCamera = CurrMainCamera.mainCamera;
	}

    public void SetOffSet(float x, float y) {
        X = x;
        Y = y;
    }
	
    public void Begin(Transform camaretTran) {
        this.camaretTran = camaretTran;   
        
        // Starts the border at 1.2 times Y above the camera, so that the tween can slide it back
        // to Y.
        transform.position = new Vector3(X, camaretTran.position.y + Y + Y / 5,0);

         tweenP.from = new Vector3(transform.localPosition.x, Y + Y/5, 10.1f);
        tweenP.to = new Vector3(transform.localPosition.x, Y, 10.1f);

        gameObject.SetActive(true);
        tweenP.ResetToBeginning();
        tweenP.PlayForward();
        StartFollow();
    }
    public void Stop() {
        begin = false;
    }

    void StartFollow() {
        begin = true;
        // With no level instance the follow flag is still set, but the follow camera is not
        // released.
        if (LevelLifeTime.Instance == null)
        {
            return;
        }
        LevelLifeTime.Instance.levelCtrl.folCamera.canNotMove = false;
        LevelLifeTime.Instance.levelCtrl.folCamera.isStart = true;
    }

    void Update () {
        if (!begin) return;
        // Keeps the current height unless the zoom branch below replaces it.
        Vector3 newPos = new Vector3(X, transform.position.y, 0);
        if (size != _mainCamera.orthographicSize)
        {
            if (UP)
            {
                // Y cancels out, leaving the camera height plus 95 percent of the orthographic
                // size; for example, a size of 5 puts it 4.75 above the camera with scale 1.
                newPos.y = camaretTran.position.y + Y + (_mainCamera.orthographicSize - _mainCamera.orthographicSize * 0.05f - Y);
            }
            else
            {
                newPos.y = camaretTran.position.y - Y - (_mainCamera.orthographicSize - _mainCamera.orthographicSize * 0.05f - Y);
            }
            transform.position = new Vector3(transform.position.x, newPos.y,0);
            transform.localScale = Vector3.one*_mainCamera.orthographicSize/5f;
        }
        // The vernier sits 0.1 outward from the border, toward the edge of the view.
        if(UP)
            vernier.position = newPos + Vector3.up*0.1f;
        else
            vernier.position = newPos - Vector3.up *0.1f;
    } 

}
