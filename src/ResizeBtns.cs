/*
 * Makes two button labels the same width, once, on the first frame the attached widget is visible.
 * The larger width, raised to at least 300, is applied to both labels with ClampContent overflow.
 * Example: widths 250 and 280 both become 300, and widths 420 and 280 both become 420.
 */
using UnityEngine;

public class ResizeBtns : MonoBehaviour {

    public UILabel b1;
    public UILabel b2;

    private UIWidget widget;
    private bool btnsResized=false;

    private int minWidth = 300;

	void Start ()
    {
        widget = this.GetComponent<UIWidget>();
	}

    private void resizeBtn()
    {

        int maxWidth=b1.width;
        

        if (b1.width > b2.width)
        {
            maxWidth = b1.width;
        }
        else if (b1.width < b2.width)
        {
            maxWidth = b2.width;
        }

        if (maxWidth < minWidth)
        {
            maxWidth = minWidth;
        }

        b1.overflowMethod = UILabel.Overflow.ClampContent;
        b2.overflowMethod = UILabel.Overflow.ClampContent;
        

        b1.width = maxWidth;
        b2.width = maxWidth;

        btnsResized = true;
    }
	

	void Update ()
    {
        // btnsResized stops the resize from running again on later frames.
        if (widget.alpha > 0 && !btnsResized)
        {
            resizeBtn();
        }
	}
}
