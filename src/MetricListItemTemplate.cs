/*
 * Builds a list cell for one metric: a name label plus either a numeric entry or a three-choice
 * picker, with the metric's entryVisible and pickerVisible flags deciding which one shows. Every
 * edit in either control builds a memberMetricRel from the bound metric, the page's session and
 * the page's participant. That record then goes into the page's metricsToSave list.
 */
using System;
using System.Linq;

using Xamarin.Forms;
using ImageCircle.Forms.Plugin.Abstractions;

namespace communityhealth
{
	public class MetricListItemTemplate : MyViewCell
	{
		public MetricListItemTemplate()
		{
            Label nameLabel = new Label
            {
            	YAlign = TextAlignment.Start,
            	TextColor = Color.White,
				FontFamily = "Neris-SemiBold",
				FontSize = 14,
                HorizontalOptions = LayoutOptions.Start
            };
			
			if (Device.Idiom == TargetIdiom.Tablet)
            {
            	// On tablets the name gets a fixed width of 300 units.
            	nameLabel.WidthRequest = 300;
            }
			
            nameLabel.SetBinding(Label.TextProperty, "metricName");
			
            MyEntry answer = new MyEntry
            {
               TextColor = Color.White,
               Placeholder = "Enter Value",
               WidthRequest = 150,
               Keyboard = Keyboard.Numeric,
               HorizontalOptions = LayoutOptions.EndAndExpand
           };
            answer.SetBinding(MyEntry.IsVisibleProperty, "entryVisible");
            answer.TextChanged += Answer_TextChanged;
			
			Picker picker = new Picker
            {
                Title = "Pick Value",
               WidthRequest = 150,
               HorizontalOptions = LayoutOptions.EndAndExpand
            };
			
            // The record stores the chosen item's text, not its index.
            picker.Items.Add("Complete");
            picker.Items.Add("Partial");
            picker.Items.Add("No Entry");

            picker.SetBinding(Picker.IsVisibleProperty, "pickerVisible");
            picker.SelectedIndexChanged += Picker_SelectedIndexChanged;

			StackLayout valueStack = new StackLayout {
                Orientation = StackOrientation.Vertical,
				Padding = new Thickness(0, 0, 25, 0),
                MinimumWidthRequest = 75,
                Children = {   
					answer, picker, new BoxView { Color = Color.White, HeightRequest = 1}
                }
            };
			
			StackLayout rowView = new StackLayout
            {
                Padding = new Thickness(15, 10, 0, 10),
                Orientation = StackOrientation.Horizontal,
                Spacing = 10,
                Children = {
                    nameLabel,
					valueStack
                }
            };

            View = rowView;
		}
		
		void Picker_SelectedIndexChanged(object sender, EventArgs e)
		{
		   Picker p = sender as Picker;
		   Console.WriteLine(p.Items[p.SelectedIndex]);

		   // The handler reaches the cell and the page by walking Parent links. The picker sits in
		   // valueStack, inside rowView, inside this cell, and the cell must sit three levels
		   // below a MetricPage. Changing either nesting breaks these casts.
		   MetricListItemTemplate view = (MetricListItemTemplate)p.Parent.Parent.Parent;
		   Metric metric = (Metric)view.BindingContext;
		   MetricPage page = (MetricPage)view.Parent.Parent.Parent;
		   
		   memberMetricRel metricRel = new memberMetricRel();
		   metricRel.metricValue = p.Items[p.SelectedIndex];
		   metricRel.metricID = metric.id;
		   metricRel.sessionID = page.sessionID;
		   metricRel.memberID = page.participant.id;
		   
		   // remove any that were already in the list
           memberMetricRel foundRecord = page.metricsToSave.Where(m => m.memberID == metricRel.memberID && m.sessionID == metricRel.sessionID && m.metricID == metricRel.metricID).FirstOrDefault();
           if (foundRecord != null)
           {
               page.metricsToSave.Remove(foundRecord);
           }

		   page.metricsToSave.Add(metricRel);
		}
		
		void Answer_TextChanged(object sender, TextChangedEventArgs e)
		{
		   // Runs on every keystroke: typing "1" then "12" first adds a record holding "1" and
		   // then replaces it with one holding "12". It uses the same three-level Parent walk as
		   // the picker handler.
		   Entry entry = sender as Entry;
		   Console.WriteLine(entry.Text);

		   MetricListItemTemplate view = (MetricListItemTemplate)entry.Parent.Parent.Parent;
		   Metric metric = (Metric)view.BindingContext;
		   MetricPage page = (MetricPage)view.Parent.Parent.Parent;
		   
		   memberMetricRel metricRel = new memberMetricRel();
		   metricRel.metricValue = entry.Text;
		   metricRel.metricID = metric.id;
		   metricRel.sessionID = page.sessionID;
		   metricRel.memberID = page.participant.id;
		   
		   // remove any that were already in the list
           memberMetricRel foundRecord = page.metricsToSave.Where(m => m.memberID == metricRel.memberID && m.sessionID == metricRel.sessionID && m.metricID == metricRel.metricID).FirstOrDefault();
           if (foundRecord != null)
           {
               page.metricsToSave.Remove(foundRecord);
           }

		   page.metricsToSave.Add(metricRel);
		}
		
	}
}
