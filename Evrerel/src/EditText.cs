/*
 * Drives a native Android text field through an AndroidJavaObject plugin and keeps it in step with
 * this Colored element. Init finds the optional ClearButton and PlaceHolder children, creates the
 * plugin with this object's name, then pushes the stored text size and color. OnLayout turns the
 * element's centred design position and size into a pixel rectangle with a top-left origin. Update
 * handles Backspace itself on the selection and resends the color when it changes.
 * TextChangedMessage receives the field's text and toggles the clear button and placeholder.
 */
using UnityEngine;
using System.Collections.Generic;

public class EditText: Colored {
	public Button clearButton; //清楚按钮
	public SpriteText placeHolder; //默认字符，强制转换成SpriteText作为接受
	public delegate void OnTextChangedDelegate(EditText who, string text);
	public OnTextChangedDelegate OnTextChanged;

	AndroidJavaObject editText; //Android中对应的EditText
	public float textSize = 20;

	public void Awake()
	{
		Init();
	}

	public void Init()
	{
		Transform goClearButton = transform.Find("ClearButton"); //返回带指定名称的子对象
		if(goClearButton != null)
		{
			clearButton = goClearButton.GetComponent<Button> (); //实例化脚本文件Button名称，如果没有则为空
		}
		//清除按钮配置
		if(clearButton != null)
		{
			// Clearing goes through SetText on the plugin, so the clear button is hidden again
			// only once the new text is reported back through TextChangedMessage.
			clearButton.OnButtonClick = delegate(Button button)
			{
				SetText(string.Empty); //将当前对象清空
			}; 
			clearButton.SetActive(false); //清除按钮消失
		}

		Transform goPlaceHolder = transform.Find("PlaceHolder");//默认字符
		if(goPlaceHolder != null)
		{
			placeHolder = goPlaceHolder.GetComponent<SpriteText>();
		}
		if(placeHolder != null)
		{
			placeHolder.SetActive(true); //显示默认字符
		}
		
		editText = new AndroidJavaObject("com.evrerel.unityedittext.EditTextPlugin"); //实例化Android中的EditText
		editText.Call("Init", this.name); //Init执行String参数方法

		// These run after the plugin exists, so textSize and color values set before Init reach
		// the native field here.
		SetTextSize(textSize); //设置字符大小
		UpdateColor(); //改变字符颜色属性
	}

	void OnDestroy()
	{
		if (editText == null)
			return;

		editText.Call("Destroy"); //执行Destroy
	}
	//实现实际的像素大小
	public void SetRect(int left, int top, int width, int height)
	{
		if (editText == null)
			return;

		// Right and bottom margins are whatever is left of the screen, e.g. screen width 1080,
		// left 100, width 400 gives a right margin of 580.
		editText.Call("SetMargins", left, top, Screen.width - left - width, Screen.height - top - height);
	}

	public void SetVisibility(bool v)
	{
		if (editText == null)
			return;
		
		editText.Call("SetVisibility", v);
	}
	
	public void SetTextSize(float textSize)
	{
		this.textSize = textSize;

		if (editText == null)
			return;
		
		editText.Call("SetTextSize", textSize);
	}

	public void UpdateColor()
	{
		finalColor = color * finalAlpha; //设置字符的颜色+透明度
		if (editText == null)
			return;
		
		editText.Call("SetColor", finalColor.r, finalColor.g, finalColor.b, finalColor.a);
	}

	public string GetText()
	{
		if (editText == null)
			return null;
		
		return editText.Call<string>("GetText");
	}

	public void SetText(string text)
	{
		if (editText == null)
			return;

		editText.Call("SetText", text);
	}
	
	public override void OnLayout()
	{
		Vector2 topLeft = (position - size / 2) * PixelScale; //通过设计规格实现左上角位置
		Vector2 bottomRight = (position + size / 2) * PixelScale; //通过设计规格实现右下角位置
		// With position (0,0), size (200,100), PixelScale 1 and a 1080x1920 screen: left 440, top
		// 960-50=910, width 200, height 100.
		SetRect((int)(topLeft.x + Screen.width / 2), (int)(Screen.height / 2 - bottomRight.y), (int)(bottomRight.x - topLeft.x), (int)(bottomRight.y - topLeft.y));
	}
	
	public void Update () //监视事件
	{
		if (Input.GetKeyDown (KeyCode.Backspace) && editText != null) { //删除添加事件
			string text = GetText ();
			if(text.Length > 0)
			{
				int selectionStart = editText.Call<int>("GetSelectionStart");
				int selectionEnd = editText.Call<int>("GetSelectionEnd");
				// Orders the selection so that start is never greater than end, because Remove
				// needs a start index and a non-negative length.
				if (selectionEnd < selectionStart) {
					int tmp = selectionEnd;
					selectionEnd = selectionStart;
					selectionStart = tmp;
				}

				// A selected range is removed in full, otherwise the character before the caret
				// goes, e.g. "abc" with caret 2 becomes "ac" with caret 1. A caret at 0 changes
				// nothing.
				if(selectionStart != selectionEnd)
				{
					text = text.Remove(selectionStart, selectionEnd - selectionStart);
					editText.Call("SetText", text, selectionStart);
				}
				else if(selectionStart > 0)
				{
					text = text.Remove(selectionStart - 1, 1);
					editText.Call("SetText", text, selectionStart - 1);
				}
			}
		}

		// Calls the plugin only when color or finalAlpha has changed since the last sync.
		if (finalColor != color * finalAlpha) {
			UpdateColor ();
		}
	}

	public void OnGUI ()
	{
	}

	public void TextChangedMessage(string message) //改变默认显示文字或添加新文字
	{
		if(clearButton != null)
		{
			// Null or empty text shows the placeholder and hides the clear button. Any other text
			// does the reverse.
			clearButton.SetActive(message != null && message.Length > 0);
		}
		if(placeHolder != null)
		{
			placeHolder.SetActive(message == null || message.Length == 0);
		}
		if(OnTextChanged != null)
		{
			OnTextChanged(this, message);
		}
	}

	public void TextChangedMessageWP8(string message) //改变默认显示文字或添加新文字
	{
		// Queues the same handling through Evrerel.Dispatcher instead of running it directly.
		Evrerel.Dispatcher.Add(delegate {
			TextChangedMessage(message);
		});
	}
}
